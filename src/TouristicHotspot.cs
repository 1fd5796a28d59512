/*
 * A hotspot placed on a panorama, kept in a static list shared by all code. add creates one at the
 * active app and panorama, lists it at once and saves it, removing it from the list if the save
 * fails; delete unlists it before the server delete. create_go draws either a single button or,
 * once opened, a container of buttons and panels laid out around the hotspot's point. Every change
 * to the list raises the shared dirty flag.
 */
using UnityEngine;
using Parse;
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Collections.Generic;

public class TouristicHotspot : TouristicPlaceable {

	public string body = string.Empty;
	public static TouristicHotspot active = null;
	public static List<TouristicHotspot> instances = new List<TouristicHotspot>();

	public TouristicHotspot (){
	}
	public TouristicHotspot (
		ParseObject app,
		ParseObject panorama,
		float x,
		float y
	){
		this.app = app;
		this.panorama = panorama;
		this.x = x;
		this.y = y;
	}
	/** UI */
	private TouristicHotspotUI ui_instance = null;
	public TouristicHotspotUI get_ui_instance(){
		if ( ui_instance == null ) ui_instance = new TouristicHotspotUI ();
		ui_instance.sync (this);
		return ui_instance;
	}

	/// <summary>
	/// Requires TouristicApp.active and TouristicPanorama.active to be set. The hotspot becomes
	/// active and listed before the server has confirmed the save.
	/// </summary>
	public static void add (float x, float y) {
		var hotspot = new TouristicHotspot(
			TouristicApp.active.parse_object,
			TouristicPanorama.active.parse_object,
			x,
			y
		);
		TouristicHotspot.active = hotspot;
		TouristicHotspot.instances.Add ( hotspot );
		hotspot.SaveAsync ().ContinueWith (
			(t) => {
					if (t.IsFaulted || t.IsCanceled) {
						Debug.Log ("Failure " + t.Exception);
						TouristicHotspot.instances.Remove (hotspot);
						// The flag is raised again because the list has changed back since the
						// earlier set_dirty.
						TouristicPlaceable.set_dirty ();
						return;
					}
					Debug.Log ("Saved");
					TouristicApp.active.feed (null);
			}
		);
		// Runs right away, without waiting for SaveAsync.
		TouristicPlaceable.set_dirty ();
	}

	public override void delete () {
		TouristicHotspot.instances.Remove (this);
		base.delete ();
		TouristicPlaceable.set_dirty ();
	}

	public GameObject create_go (bool edit_mode) {
		
		// x and y are in a 4096-unit texture space; for example, x 1024 becomes 0.25 before
		// conversion.
		Vector3 v = CardboardUtils.uv_to_spherical ( 
			500f,
			x / 4096f,
			y / 4096f
		);
		
		if (opened == false) {
			return FocusButtonUtil.create_generic_button (
				v,
				2f,
				70f,
				"Textures/filtered/icons/icon_hotspot",
				new Vector3(9f, 9f, 9f),
				"on_hotspot_pressed",
				get_ui_instance().name_text,
				20,
				null,
				string.Empty,
				this
			);
		} else {
			return create_opened_hotspot(edit_mode);
		}
	}

	/// <summary>
	/// All buttons and panels are parented to one container, which is returned. Offsets are 100
	/// units: Close at x+100; in edit mode Delete at x-200 and Edit at x-100, otherwise Like at
	/// x-100; the text panel at y+100; and in either mode the app panel at the hotspot's own point.
	/// </summary>
	public GameObject create_opened_hotspot (bool edit_mode) {
		
		GameObject container = new GameObject("opened_hotspot");
		Vector3 v;
		float size_x = 100;
		float size_y = 100;

		v = CardboardUtils.uv_to_spherical ( 
			500f,
			(x + size_x) / 4096f,
			y / 4096f
		);
		GameObject close = FocusButtonUtil.create_generic_button (
			v,
			2f,
			40f,
			"Textures/filtered/android_icons_white/ic_action_cancel",
			new Vector3(9f, 9f, 9f),
			"on_hotspot_close",
			"Close",
			20,
			container,
			string.Empty,
			this
		);

		if ( edit_mode ) {
			v = CardboardUtils.uv_to_spherical ( 
				500f,
				(x - size_x * 2) / 4096f,
				y / 4096f
			);
			GameObject delete = FocusButtonUtil.create_generic_button (
				v,
				2f,
				40f,
				"Textures/filtered/android_icons_white/ic_action_discard",
				new Vector3(9f, 9f, 9f),
				"on_hotspot_delete",
				"Delete",
				20,
				container,
				string.Empty,
				this
			);

			v = CardboardUtils.uv_to_spherical ( 
				500f,
				(x - size_x) / 4096f,
				y / 4096f
			);
			GameObject select = FocusButtonUtil.create_generic_button (
				v,
				2f,
				40f,
				"Textures/filtered/android_icons_white/ic_action_edit",
				new Vector3(9f, 9f, 9f),
				"on_hotspot_select",
				"Edit",
				20,
				container,
				string.Empty,
				this
			);

		} else {
			v = CardboardUtils.uv_to_spherical ( 
				500f,
				(x - size_x) / 4096f,
				y / 4096f
			);
			GameObject like = FocusButtonUtil.create_generic_button (
				v,
				2f,
				40f,
				"Textures/filtered/android_icons_white/ic_action_favorite",
				new Vector3(9f, 9f, 9f),
				"on_hotspot_like",
				"Like",
				20,
				container,
				string.Empty,
				this
			);
		}
		
		v = CardboardUtils.uv_to_spherical ( 
			500f,
			x / 4096f,
			(y + size_y) / 4096f
		);
		GameObject body = FocusButtonUtil.create_generic_ugui (
			v,
			"Prefabs/3d/TouristicHotspotText",
			container,
			this,
			true
		);

		if ( edit_mode ) {
			v = CardboardUtils.uv_to_spherical ( 
				500f,
				x / 4096f,
				y / 4096f
			);
			GameObject app_control = FocusButtonUtil.create_generic_ugui (
				v,
				"Prefabs/3d/TouristicAppUI",
				container,
				TouristicApp.active,
				true
			);
		} else {
			v = CardboardUtils.uv_to_spherical ( 
				500f,
				x / 4096f,
				y / 4096f
			);
			GameObject app_control = FocusButtonUtil.create_generic_ugui (
				v,
				"Prefabs/3d/TouristicAppUI",
				container,
				TouristicApp.active,
				true
			);

		}
		
		return container;
	}
	public static Task get_list ( ParseObject app = null, bool replace = true, Action action = null ) {
		var constraints = new Dictionary<string, object >(){
			{ "global", true }
		};
		// Without an app, only the global constraint is passed to ParseUtils.
		if (app != null) {
			constraints ["equal"] = new Dictionary<string, object>() {
				{ "app", app }
			};
		}
		return ParseUtils.get_instance().get_list<TouristicHotspot> (
			(List<TouristicHotspot> items) => {
				Debug.Log ("success:" + items.Count);
				// With replace, the list reference is swapped, so code holding the old list keeps
				// its items; otherwise items are appended with no duplicate check.
				if (replace) {
					TouristicHotspot.instances = items;
				} else {
					TouristicHotspot.instances.AddRange ( items );
				}
				if (action != null) action.Invoke ();
			},
			(string t) => {
				Debug.Log ("error");
			},
			constraints
		);
	}
}
