/*
 * Completion screen after global publishing. Its only action, on_what_next, returns the user to
 * the public feed.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;

public class touristic_app_publish_global_completed : touristic_base {

	public touristic_app_publish_global_completed():base()
	{}

	public override void on_start()
	{
		init_events();
		init_ui();
	}

	private void init_events()
	{
		EventManager.get_instance().add_callback("on_what_next",(d)=>{
			Router.get_instance().navigate("touristic_feed");
		});
	}

	private void init_ui()
	{
	}

	public override void on_update()
	{
		base.on_update();
	}
}
