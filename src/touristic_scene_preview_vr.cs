/*
 * Drives the VR preview screen. It registers link, hotspot and back callbacks, sets the shared
 * scene statics to neither edit nor feed mode, and loads touristic_scene_vr additively. Pressing a
 * link makes its target panorama active and reopens this screen. Back goes to the publish prompt
 * for an unpublished app and otherwise to the preview start.
 */
using UnityEngine;
using System.Linq;
using VRTouristic;
using Parse;

public class touristic_scene_preview_vr : touristic_base {
	public override void on_start() {
		base.on_start ();
		init_events ();
		init_ui ();
		touristic_scene_vr.edit_mode = false;
		touristic_scene_vr.feed_mode = false;
		Application.LoadLevelAdditive ("touristic_scene_vr");
	}

	private void init_events() {
		EventManager.get_instance().add_callback("on_link_pressed", (d) => {
			TouristicLink link = (d as GameObject).GetInstance<TouristicLink>();
			TouristicPanorama.active = TouristicPanorama.instances.Where(p => p.Is (link.to_panorama)).FirstOrDefault();
			// When no loaded panorama matches the link's target, active is left null and nothing
			// navigates.
			if (TouristicPanorama.active != null) {				
				Router.get_instance().navigate("touristic_scene_preview_vr");
			}
		});

		EventManager.get_instance().add_callback("on_hotspot_pressed", (d) => {
			TouristicHotspot hotspot = (d as GameObject).GetInstance<TouristicHotspot>();
			hotspot.open ();
		});	
		EventManager.get_instance().add_callback("on_back", (d) => {
			if (!TouristicApp.active.is_published ()) {
				Router.get_instance ().navigate ("touristic_app_publish_prompt");
			} else {
				Router.get_instance ().navigate ("touristic_app_preview_start");
			}
		});
	}

	private void init_ui() {	
	}
}
