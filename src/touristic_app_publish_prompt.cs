/*
 * Asks whether to publish now. Accepting goes to the global apply screen; declining goes to
 * touristic_dashboard_apply, which reloads data before showing the dashboard.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;

public class touristic_app_publish_prompt : touristic_base {

	public touristic_app_publish_prompt():base()
	{}

	public override void on_start()
	{
		init_events();
		init_ui();
	}

	private void init_events()
	{
		EventManager.get_instance().add_callback("on_app_publish_now",(d)=>{
			Router.get_instance().navigate("touristic_app_publish_global_apply");
		});

		EventManager.get_instance().add_callback("on_app_not_now",(d)=>{
			Router.get_instance().navigate("touristic_dashboard_apply");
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
