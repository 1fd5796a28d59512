/*
 * Lets the user choose between the in-app file browser and the native gallery picker for adding
 * panoramas. Back goes to touristic_feed while the active app has no Parse object yet, and to
 * touristic_app_edit once it has one.
 */
using UnityEngine;

public class touristic_panorama_select_chooser : touristic_base
{
	// operations
	public override void on_start()
	{
		base.on_start ();
		init_events ();
		init_ui ();
	}

	void init_events()
	{
		EventManager.get_instance ().add_callback ("on_panorama_finder",(object d)=> {
			Router.get_instance().navigate("touristic_panorama_finder");
		});
		EventManager.get_instance ().add_callback ("on_panorama_finder_native",(object d)=> {
			Router.get_instance().navigate("touristic_panorama_finder_native");
		});
		EventManager.get_instance ().add_callback ("on_back",(object d)=> {
			if(TouristicApp.active.parse_object == null){
				Router.get_instance ().navigate ("touristic_feed");
			}else{
				Router.get_instance ().navigate ("touristic_app_edit");
			}
		});
	}

	void init_ui()
	{		
	}

	public override void on_update()
	{
		base.on_update ();
	}
}
