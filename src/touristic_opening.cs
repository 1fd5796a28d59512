/*
 * Opening screen that only routes the registration event to parse_init; its on_start does not call
 * base.on_start.
 */
using UnityEngine;

public class touristic_opening : touristic_base
{
	// operations
	public override void on_start()
	{
		init_events ();
	}

	void init_events()
	{
		EventManager.get_instance ().add_callback ("on_registration",(d)=> {
			Router.get_instance().navigate("parse_init");
		});
	}
}
