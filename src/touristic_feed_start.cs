/*
 * Pre-play screen for a chosen feed item. The user picks dual-view VR, single view with gyro
 * tracking, or single view with touch, and can toggle recording. The chosen mode is stored on
 * Core. Play then saves the stored settings, records a visit and makes the root panorama active
 * before navigating to touristic_feed_play_vr.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;

public class touristic_feed_start : touristic_base {

	public touristic_feed_start():base()
	{}

	public override void on_awake()
	{
		base.on_awake();
		// These callbacks are registered during awake, so they exist before on_start runs. The
		// toggle's start event copies the saved setting into the toggle.
		init_awake_events();
	}

	public override void on_start()
	{
		base.on_start();
		init_events();
		init_ui();
	}

	private void init_awake_events()
	{
		EventManager.get_instance().add_callback("on_feed_everyplay_enabled_start",(d)=>{
			var toggle = (d as GameObject).GetComponent<Toggle>();
			toggle.isOn = Core.get_instance().storable.feed_everyplay_enabled;
		});

		EventManager.get_instance().add_callback("on_feed_everyplay_enabled",(d)=>{
			var toggle = (d as GameObject).GetComponent<Toggle>();
			// Changes only the in-memory setting; play persists it through storable.save.
			Core.get_instance().storable.feed_everyplay_enabled = toggle.isOn;
		});

		EventManager.get_instance().add_callback("on_new_app_description_inputfield",(d)=>{
			var inputfield = (d as GameObject).GetComponent<InputField>();
			// Writes the text directly to the active app's description.
			TouristicApp.active.description = inputfield.text;
		});
	}

	private void init_events()
	{
		EventManager.get_instance().add_callback("on_feed_play_vr",(d)=>{
			// Rich tracking with dual view is the stereo mode. The touch mode below sets tracking
			// to Nothing.
			Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Rich;
			Core.get_instance().dual_view = true;
			play();
		});

		EventManager.get_instance().add_callback("on_feed_play_single_gyro",(d)=>{
			Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Rich;
			Core.get_instance().dual_view = false;
			play();
		});

		EventManager.get_instance().add_callback("on_feed_play_single_touch",(d)=>{
			Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Nothing;
			Core.get_instance().dual_view = false;
			play();
		});		

		EventManager.get_instance().add_callback("on_back",(d)=>{
			Router.get_instance().navigate("touristic_feed");
		});	
	}

	private void init_ui()
	{
	}

	private void init_everyplay()
	{
	}

	public override void on_update()
	{
		base.on_update();
	}

	private void play()
	{
		Core.get_instance().storable.save();
		TouristicApp.active.visit();
		Debug.Log("TouristicApp.active"+TouristicApp.active);
		Debug.Log("(TouristicApp.active.root_panorama: "+TouristicApp.active.root_panorama);
		// Playback starts at the app's root panorama; this is null if that panorama isn't among
		// the loaded ones.
		TouristicPanorama.active = TouristicPanorama.instances.FirstOrDefault(p=> p.Is(TouristicApp.active.root_panorama) );
		// Recording starts only if the saved setting allows it; the play screen's back handler
		// completes it under the same setting.
		if(Core.get_instance().storable.feed_everyplay_enabled){
			EveryplayUtils.get_instance().start_recording();
		}
		Router.get_instance().navigate("touristic_feed_play_vr");
	}
}
