/*
 * Offers publishing options for the active app. Back returns to the dashboard, and the
 * publish-globally button routes to the global apply screen. That button is hidden when the app
 * already reports itself as published.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;

public class touristic_app_publish_options : touristic_base {

	private GameObject on_app_publish_globally 				= null;

	public touristic_app_publish_options():base()
	{}

	public override void on_start()
	{
		base.on_start();
		init_events();
		init_ui();
	}

	private void init_events()
	{
		EventManager.get_instance().add_callback("on_back",(d)=>{
			Router.get_instance().navigate("touristic_dashboard");
		});

		EventManager.get_instance().add_callback("on_app_publish_globally",(d)=>{
			Router.get_instance().navigate("touristic_app_publish_global_apply");
		});
	}

	private void init_ui()
	{
		// The object is found by its scene name, so the scene must contain one called
		// on_app_publish_globally. A missing object leaves the field null, and the SetActive call
		// below then throws.
		on_app_publish_globally = GameObject.Find("on_app_publish_globally");
		if(TouristicApp.active.is_published()){
			on_app_publish_globally.SetActive(false);
		}
	}

	public override void on_update()
	{
		base.on_update();
	}
}
