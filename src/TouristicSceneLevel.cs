using UnityEngine;

namespace VRTouristic {

	/// <summary>
	/// The viewer level that is shown now. Buttons made without a parent go under its root, so they
	/// turn with the screens on a head reset.
	/// </summary>
	public class TouristicSceneLevel {

		private static TouristicSceneLevel active = null;
		public GameObject root = null;

		public static TouristicSceneLevel get_active () {
			if ( active == null ) active = new TouristicSceneLevel ();
			return active;
		}

		public void init (GameObject root) {
			this.root = root;
		}
	}
}
