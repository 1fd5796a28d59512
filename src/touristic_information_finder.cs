/*
 * Reuses the image file browser and adds an upload action that goes to
 * touristic_information_add_apply, which uploads the toggled files.
 */
using UnityEngine;

public class touristic_information_finder : touristic_finder
{
	// operations
	protected override void init_events()
	{
		base.init_events ();
		EventManager.get_instance ().add_callback ("on_finder_upload",(object d)=> {
			Router.get_instance().navigate("touristic_information_add_apply");		
		});	
	}	
}
