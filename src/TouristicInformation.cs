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
	private TouristicInformationUI ui_intance = null;
	public TouristicInformationUI get_ui_instance(){
		if ( ui_intance == null ) ui_intance = new TouristicInformationUI ();
		ui_intance.sync (this);
		return ui_intance;
	}
}
