/*
 * Asks the native bridge to pick images from the gallery and then polls for the result on every
 * update. check reads a raw string. An empty string means the picker is still open, and "cancel"
 * goes back. Any other value is split into paths, which are added to the active set before the
 * screen moves to touristic_panorama_add_apply.
 */
using UnityEngine;
using System.Collections.Generic;

public class touristic_panorama_finder_native : touristic_base 
{
	// operations
	public override void on_start()
	{
		base.on_start ();
		init_events ();
		TouristicFinder.init ();
		TouristicBridge.get_instance ().upload_images_from_gallery ();
	}

	public override void on_update()
	{
		base.on_update ();
		check ();
	}

	void check()
	{		
		string raw = TouristicBridge.get_instance ().get_pathes ();
		if (raw != string.Empty) {
			Debug.Log("raw:" + raw);
			if (raw == "cancel") {
				// The bridge result is cleared before acting on it, so the next update does not
				// handle the same result again.
				TouristicBridge.get_instance().clear_pathes();
				EventManager.get_instance().execute("on_back");
			}else{
				// Paths are separated by '>'; a trailing separator leaves an empty last entry.
				var pathes = new List<string>(raw.Split(new char[]{'>'}));	
				TouristicBridge.get_instance().clear_pathes();
				// List.Remove drops only the first empty string, so "a>b>" becomes the paths a and
				// b.
				pathes.Remove(string.Empty);
				foreach(string path in pathes)
				{
					Debug.Log("TouristicBridge:" + path);
					TouristicFinder.add_active(path);
				}
				Router.get_instance().navigate("touristic_panorama_add_apply");
			}
		}
	}

	void init_events()
	{
		EventManager.get_instance ().add_callback ("on_back",(object d)=> {
			Router.get_instance().navigate("touristic_panorama_select_chooser");
		});
	}
}
