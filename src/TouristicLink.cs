/*
 * A link placed on one panorama that leads to another, kept in a shared static list. add builds,
 * lists and saves a link, removing it from the list if the save fails; the short overload takes
 * the app and source panorama from the active ones. navigate makes the target panorama active and
 * routes to the edit or preview scene. create_go draws a single button, or when opened a container
 * of Close, Delete and Navigate controls, with the last two in edit mode only.
 */
using UnityEngine;
using Parse;
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Collections.Generic;

public class TouristicLink : TouristicPlaceable {
	
	public ParseObject to_panorama;
	public static TouristicLink active = null;
	public static List<TouristicLink> instances = new List<TouristicLink>();

	public TouristicLink () {
	}
	public TouristicLink (
		ParseObject app,
		ParseObject panorama,
		ParseObject to_panorama,
		float x,
		float y
	){
		this.app = app;
		this.panorama = panorama;
		this.to_panorama = to_panorama;
		this.x = x;
		this.y = y;
	}
	public TouristicPanorama get_to_panorama () {
		// Looks only in the locally loaded panoramas, returning null if the target has not been
		// fetched.
		return TouristicPanorama.instances.FirstOrDefault (p => p.Is (to_panorama));
	}

	/** UI */
	private TouristicLinkUI ui_instance = null;
	public TouristicLinkUI get_ui_instance(){
		if ( ui_instance == null ) ui_instance = new TouristicLinkUI ();
		ui_instance.sync (this);
		return ui_instance;
	}

	public static void add (float x, float y, ParseObject app, ParseObject from_panorama, ParseObject to_panorama) {
		var link = new TouristicLink(
			app,
			from_panorama,
			to_panorama,
			x,
			y
		);
		TouristicLink.active = link;
		TouristicLink.instances.Add ( link );
		link.SaveAsync ().ContinueWith (
			(t) => {
					if (t.IsFaulted || t.IsCanceled) {
						Debug.Log ("Failure " + t.Exception);
						TouristicLink.instances.Remove (link);
						TouristicPlaceable.set_dirty ();
						return;
					}
					Debug.Log ("Saved");
					TouristicApp.active.feed (null);
			}
		);
		TouristicPlaceable.set_dirty ();
	}

	public static void add (float x, float y, ParseObject to_panorama) {
		// Throws if TouristicApp.active or TouristicPanorama.active is null.
		add (x, y, TouristicApp.active.parse_object, TouristicPanorama.active.parse_object, to_panorama);
	}

	public void navigate () {
		TouristicPanorama to = get_to_panorama ();
		// An unloaded target leaves the current panorama and scene unchanged.
		if ( to != null ) {
			TouristicPanorama.active = to;
			// Follows touristic_scene_vr.edit_mode, so edit stays in edit and preview stays in
			// preview.
			if ( touristic_scene_vr.edit_mode ) {
				Router.get_instance().navigate ("touristic_scene_edit_vr");
			} else {
				Router.get_instance().navigate ("touristic_scene_preview_vr");
			}
		}
	}

	public override void delete () {
		// Removed locally before the server delete, whose result is only logged.
		TouristicLink.instances.Remove (this);
		base.delete ();
		TouristicPlaceable.set_dirty ();
	}

	/// <summary>
	/// opened is toggled by open and close in TouristicPlaceable, which also raise the dirty flag.
	/// </summary>
	public GameObject create_go (bool edit_mode) {
		
		Vector3 v = CardboardUtils.uv_to_spherical ( 
			500f,
			x / 4096f,
			y / 4096f
		);
		
		if (opened) {
			return create_opened(edit_mode);
		} else {
			return FocusButtonUtil.create_generic_button (
				v,
				2f,
				70f,
				"Textures/filtered/icons/icon_dubai_circle",
				new Vector3(9f, 9f, 9f),
				"on_link_pressed",
				get_ui_instance().name_text,
				20,
				null,
				string.Empty,
				this
			);
		}
	}

	/// <summary>
	/// Offsets are 100 units: Close at x+100, Delete at x-100 and Navigate at the link's own point.
	/// Outside edit mode the container holds only Close.
	/// </summary>
	public GameObject create_opened (bool edit_mode) {
		
		GameObject container = new GameObject("opened_link");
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
			"on_link_close",
			"Close",
			20,
			container,
			string.Empty,
			this
		);

		if ( edit_mode ) {
			v = CardboardUtils.uv_to_spherical ( 
				500f,
				(x - size_x) / 4096f,
				y / 4096f
			);
			GameObject delete = FocusButtonUtil.create_generic_button (
				v,
				2f,
				40f,
				"Textures/filtered/android_icons_white/ic_action_discard",
				new Vector3(9f, 9f, 9f),
				"on_link_delete",
				"Delete",
				20,
				container,
				string.Empty,
				this
			);
		}
		
		if (edit_mode) {

			v = CardboardUtils.uv_to_spherical ( 
				500f,
				x / 4096f,
				y / 4096f
			);
			GameObject navigate = FocusButtonUtil.create_generic_button (
				v,
				2f,
				40f,
				"Textures/filtered/android_icons_white/ic_action_airplane_mode_off",
				new Vector3(9f, 9f, 9f),
				"on_link_navigate",
				"Navigate",
				20,
				container,
				string.Empty,
				this
			);
		}

		return container;
	}

	public static Task get_list ( ParseObject app = null, bool replace = true, Action action = null ) {
		var constraints = new Dictionary<string, object >(){
			{ "global", true }
		};
		if (app != null) {
			constraints ["equal"] = new Dictionary<string, object>() {
				{ "app", app }
			};
		}
		return ParseUtils.get_instance().get_list<TouristicLink> (
			(List<TouristicLink> items) => {
				Debug.Log ("success:" + items.Count);
				// With replace, the list reference is swapped; without it, items are appended, so
				// repeated fetches of the same app add them again.
				if (replace) {
					TouristicLink.instances = items;
				} else {
					TouristicLink.instances.AddRange ( items );
				}
                if ( action != null ) action.Invoke();
			},
			(string t) => {
				Debug.Log ("error");
			},
			constraints
		);
	}
}
