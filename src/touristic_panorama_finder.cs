/*
 * File browser for panoramas: upload saves the stored settings and then goes to
 * touristic_panorama_add_apply, and back returns to the source chooser.
 */
using UnityEngine;

public class touristic_panorama_finder : touristic_finder
{
	// operations
	public override void on_start()
	{
		base.on_start ();
	}

	protected override void init_events()
	{
		base.init_events ();
		EventManager.get_instance ().add_callback ("on_finder_upload",(object d)=> {
			Core.get_instance ().storable.save ();
			Router.get_instance().navigate("touristic_panorama_add_apply");		
		});		
		EventManager.get_instance ().add_callback ("on_back",(object d)=> {
			Router.get_instance().navigate("touristic_panorama_select_chooser");				
		});	
	}	
}
