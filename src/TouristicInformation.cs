using UnityEngine;
using Parse;
using System.Collections.Generic;

/// <summary>
/// Information image of the signed-in user, with a cached copy and a thumbnail.
/// </summary>
public class TouristicInformation : TouristicCached {

	public string name = string.Empty;
	public static TouristicInformation active = null;
	public static List<TouristicInformation> instances = new List<TouristicInformation>();

	public TouristicInformation () {
	}

	/** UI */
	private TouristicInformationUI ui_instance = null;
	public TouristicInformationUI get_ui_instance(){
		if ( ui_instance == null ) ui_instance = new TouristicInformationUI ();
		ui_instance.sync (this);
		return ui_instance;
	}
}
