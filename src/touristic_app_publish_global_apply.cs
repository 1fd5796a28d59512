/*
 * Publishes the active app globally: it sets the app's flag, saves it through Parse and, on
 * success, refreshes it with feed before handing off to the shared tutorial routing. Both outcomes
 * are aimed at the completed screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;
using System;

public class touristic_app_publish_global_apply : touristic_base {

	public touristic_app_publish_global_apply():base()
	{}

	public override void on_start()
	{
		base.on_start();

		on_success_level = "touristic_app_publish_global_completed";
		on_failure_level = "touristic_app_publish_global_completed";
		// apply runs only when Parse is already initialized; otherwise this start saves nothing.
		if(ParseUtils.get_instance().is_initialized()){apply();}
	}

	public void apply()
	{
		var app = TouristicApp.active;
		app.publish_global = true;
		app.SaveAsync().ContinueWith(t => {
			if(t.IsFaulted||t.IsCanceled){
				Debug.Log("Failure "+t.Exception);
				status = ParseStatus.Failure;
			}else{
				app.feed(()=>{
					Debug.Log("Success");
					// tutorial_sequence may replace on_success_level (for example with
					// touristic_app_add when no apps are loaded), so it runs before status is set.
					tutorial_sequence();
					status = ParseStatus.Success;
				});
			}
		});
	}
}
