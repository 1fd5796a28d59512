/*
 * Dashboard listing the current user's created apps, with every dashboard action wired to a route.
 * App-specific actions read the TouristicApp from the pressed GameObject, make it
 * TouristicApp.active and then navigate, so the next screen works on that app. The recording
 * buttons mirror EveryplayUtils state: sync_everyplay shows start or stop, or neither when
 * recording isn't ready.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;

public class touristic_dashboard : touristic_base {

	/// <summary>
	/// Recording toggle buttons, found by name in init_ui; sync_everyplay dereferences both.
	/// </summary>
	private GameObject on_everyplay_recording_start			= null;
	private GameObject on_everyplay_recording_stop			= null;

	public touristic_dashboard():base()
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
			Router.get_instance().navigate("touristic_feed");
		});	

		EventManager.get_instance().add_callback("on_community",(d)=>{
			// on_community only forwards to the on_like event.
			EventManager.get_instance().execute("on_like");
		});	

		EventManager.get_instance().add_callback("on_app_add",(d)=>{
			on_app_add();
		});

		EventManager.get_instance().add_callback("on_app_preview",(d)=>{
			// d is the pressed GameObject; GetInstance returns the app it displays, which becomes
			// the active app for the next screen.
			var app = (d as GameObject).GetInstance<TouristicApp>();
			TouristicApp.active = app;
			Router.get_instance().navigate("touristic_app_preview_start");
		});

		EventManager.get_instance().add_callback("on_app_edit",(d)=>{
			var app = (d as GameObject).GetInstance<TouristicApp>();
			TouristicApp.active = app;
			Router.get_instance().navigate("touristic_app_edit_apply");
		});

		EventManager.get_instance().add_callback("on_app_publish",(d)=>{
			var app = (d as GameObject).GetInstance<TouristicApp>();
			TouristicApp.active = app;
			Router.get_instance().navigate("touristic_app_publish_options");
		});

		EventManager.get_instance().add_callback("on_panorama_edit",(d)=>{
			Router.get_instance().navigate("touristic_panorama_edit_apply");
		});

		EventManager.get_instance().add_callback("on_information_edit",(d)=>{
			Router.get_instance().navigate("touristic_information_edit_apply");
		});

		EventManager.get_instance().add_callback("on_debug",(d)=>{
			on_debug();
		});

		EventManager.get_instance().add_callback("on_everyplay_recording_start",(d)=>{
			EveryplayUtils.get_instance().start_recording();
			sync_everyplay();
		});

		EventManager.get_instance().add_callback("on_everyplay_recording_stop",(d)=>{
			EveryplayUtils.get_instance().complete_recording();
			sync_everyplay();
		});
	}

	private void init_ui()
	{
		uGUIListGeneric list = GameObject.Find("app_list").GetComponent<uGUIListGeneric>();
		// Lists only apps whose user Is the current Parse user and whose created flag is set;
		// Fetch is called on each before it is added.
		foreach (var app in TouristicApp.instances.Where(a=> a.user.Is(ParseUser.CurrentUser) && a.created ) ){
			app.Fetch();
			list.add_child(app);
		}	
		on_everyplay_recording_start = GameObject.Find("on_everyplay_recording_start");
		on_everyplay_recording_stop = GameObject.Find("on_everyplay_recording_stop");
 		
 		// Runs after both buttons are found, because sync_everyplay uses them.
 		sync_everyplay();
	}

	private void sync_everyplay()
	{
		// Three states: not ready hides both buttons, recording shows only stop, and ready but
		// idle shows only start.
		if(!EveryplayUtils.get_instance().is_ready_for_recording()){
			on_everyplay_recording_start.SetActive(false);
			on_everyplay_recording_stop.SetActive(false);
		}
		else if(EveryplayUtils.get_instance().is_recording()){
			on_everyplay_recording_start.SetActive(false);
			on_everyplay_recording_stop.SetActive(true);
		}
		else{
			on_everyplay_recording_start.SetActive(true);
			on_everyplay_recording_stop.SetActive(false);
		}
	}

	public override void on_update()
	{
		base.on_update();
	}

	private void on_app_add()
	{
		// The new app is added to instances before navigating, so the add screen and later lists
		// include it.
		TouristicApp.active = new TouristicApp();
		TouristicApp.instances.Add(TouristicApp.active);
		Router.get_instance().navigate("touristic_app_add");		
	}

	private void on_debug()
	{
		// Debug action: initializes a panorama from a fixed local image and logs the resulting url
		// and thumbnail path.
		TouristicPanorama panorama = new TouristicPanorama();
		panorama.initialize("/Users/developer/private/cardboard-client/app/touristic/publishing/examples/panorama/shrine.jpg",(url)=>{
			Debug.Log("done"+url);
		},(thumbnail_path)=>{
			Debug.Log("thumbnail:"+thumbnail_path);
		});
	}
}
