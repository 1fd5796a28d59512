/*
 * VR playback screen. It sets touristic_scene_vr to feed mode rather than edit mode and loads that
 * scene additively on top of this one. A link reloads this same level with a new active panorama,
 * and a hotspot opens itself. Choosing another feed item switches the active app and replays it.
 * Back completes any recording and returns to the feed.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;

public class touristic_feed_play_vr : touristic_base {

	public touristic_feed_play_vr():base()
	{}

	public override void on_start()
	{
		base.on_start();
		init_events();
		init_ui();

		// These static flags are set before LoadLevelAdditive so the loaded scene reads them.
		touristic_scene_vr.edit_mode = false;
		touristic_scene_vr.feed_mode = true;
		Application.LoadLevelAdditive("touristic_scene_vr");
	}

	private void init_events()
	{
		EventManager.get_instance().add_callback("on_link_pressed",(d)=>{
			var link = (d as GameObject).GetInstance<TouristicLink>();
			TouristicPanorama.active = TouristicPanorama.instances.FirstOrDefault(p=> p.Is(link.to_panorama));
			// If the link's target panorama is not among the loaded panoramas, nothing happens.
			if(TouristicPanorama.active != null){
				Router.get_instance().navigate("touristic_feed_play_vr");
			}
		});

		EventManager.get_instance().add_callback("on_hotspot_pressed",(d)=>{
			var hotspot = (d as GameObject).GetInstance<TouristicHotspot>();
			hotspot.open();
		});	

		EventManager.get_instance().add_callback("on_feed_pressed",(d)=>{
			EventManager.get_instance().execute("clear_feeds");
			TouristicPanorama.active = null;
			TouristicFeed.active = (d as GameObject).GetInstance<TouristicFeed>();
			// The success level is this same screen, so the chosen item's app plays in place.
			on_success_level = "touristic_feed_play_vr";
			TouristicFeed.active.Fetch().ContinueWith(t=>{
				TouristicApp.active = TouristicApp.instances.FirstOrDefault(a=> a.Is(TouristicFeed.active.app) );
				TouristicApp.active.visit();
				status = ParseStatus.Success;
			});
		});	

		EventManager.get_instance().add_callback("on_back",(d)=>{
			if(Core.get_instance().storable.feed_everyplay_enabled){
				EveryplayUtils.get_instance().complete_recording();
			}
			Router.get_instance().navigate("touristic_feed");
		});
	}

	private void init_ui()
	{
	}
}
