/*
 * Shows the active panorama in a VR scene. On start it picks screen models for the current player
 * mode, makes one copy per eye under the root object on that eye's layer, and loads the panorama
 * image onto them. Once initialized, each frame it waits for a pending feed fetch, toggles the
 * loading HUD while texture loads run, rebuilds link and hotspot objects when either type is
 * marked dirty, counts down a head reset and refreshes the feed strip. The screens that load this
 * level set the statics active, edit_mode and feed_mode, and this class reads them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using VRTouristic;

public class touristic_scene_vr : cardboard_base {	
	/// <summary>
	/// Set in on_start; the edit screen reads its cardboard_head to find the gaze point.
	/// </summary>
	public static touristic_scene_vr active;
	/// <summary>
	/// edit_mode is passed to every link, hotspot and license object created; feed_mode turns on
	/// feed fetch waiting and the feed strip.
	/// </summary>
	public static bool edit_mode = true;
	public static bool feed_mode = false;
	private GameObject root_object;
	private GameObject head_object;
	private float size = 15f;
	private float depth = 500f;
	private float forward_offset = 100f;
	private float updown_offset = 25f;
	private float offset_rotation = 15f;
	private string screen_single_model  = "Models/screens/screen_single";
	private string screen_left_model  = "Models/screens/screen_left";
	private string screen_right_model = "Models/screens/screen_right";
	private string screen_top_model  = "Models/screens/screen_top";
	private string screen_bottom_model = "Models/screens/screen_bottom";
	private string half_sphere  = "Models/screens/half_sphere";
	private string half_sphere_left = "Models/screens/half_sphere_left";
	private string half_sphere_right = "Models/screens/half_sphere_right";
	private string sphere_model = "Models/screens/sphere";

	private float height;
	private MediaPlayerCtrl control;
	private string active_subtitle = string.Empty;
	/// <summary>
	/// Prefabs loaded from Resources for the current mode, which screen_left and screen_right are
	/// instantiated from.
	/// </summary>
	private GameObject screen_left_original;
	private GameObject screen_right_original;
	private Subtitle subtitle;
	private GameObject screen_left;
	private GameObject screen_right;
	/// <summary>
	/// inited keeps on_update idle until init has run; in feed mode, fetch_completed stays false
	/// until the active feed reports it is fetched.
	/// </summary>
	private bool inited = false;
	private bool fetch_completed = false;
	private GameObject hud_loading;
	/// <summary>
	/// Countdown state: whether it is running, its start time in ms, the remaining ms, and its 5000
	/// ms length.
	/// </summary>
	private bool head_reset_start;
	private int head_reset_start_time;
	private int head_reset_time;
	private int head_reset_duration = 5000;
	/// <summary>
	/// Objects made for the current panorama; each list is destroyed and rebuilt whenever its data
	/// changes.
	/// </summary>
	private List<GameObject> link_objects = new List<GameObject> ();
	private List<GameObject> hotspot_objects = new List<GameObject> ();
	private List<GameObject> feed_objects = new List<GameObject> ();
	/// <summary>
	/// feed_count is how many feeds after the active one are shown; feed_dirty asks for a rebuild
	/// on the next update and is set from a fetch callback.
	/// </summary>
	private int feed_count = 5;
	private bool feed_dirty = false;

	public override void on_awake() {
		base.on_awake ();
		EventManager.get_instance().add_callback("on_head_reset", on_head_reset);
		EventManager.get_instance().add_callback("clear_feeds", clear_feeds);
	}

	/// <summary>
	/// Sets active first, then marks links and hotspots dirty so the first update builds them. It
	/// finds root and Head before init, because the screens are parented to root.
	/// </summary>
	public override void on_start() {
		base.on_start ();
		
		active = this;
		dirty_all ();
		root_object = GameObject.Find ("root");
		head_object = GameObject.Find ("Head");
		init ();
		Core.get_instance ().reset_link_and_hotspot ();
		TouristicSceneLevel.get_active ().init (root_object);
		init_hud_loading ();
	}

	public override void on_update() {
		if (!inited) {
			return;
		}

		// The fetch is polled only in feed mode with an active feed.
		if (feed_mode && TouristicFeed.active != null) {
			check_feed_fetch ();
		}

		check_image_loaded ();
		update_list ();
		on_update_head_reset ();

		// Rebuilds the feed strip once a fetch callback has flagged it.
		if (feed_dirty) {
			update_feeds ();
		}
	}

	public override void on_gui() {
		base.on_gui ();
	}

	private void on_gui_placement() {
		if (GUI.Button(new Rect(0, 0, 100, 100), "Eye")) {
			float yaw = head_object.transform.rotation.getYawAdjusted();
			float pitch = head_object.transform.rotation.getPitchAdjusted();
			Vector2 uv = CardboardUtils.angle_to_uv (yaw, pitch);
			Debug.Log ("Yaw r: " + head_object.transform.rotation.getYaw() + "Pitch r: " + head_object.transform.rotation.getPitch() + " Yaw: " + yaw + ", Pitch: " + pitch +" UV:" + (uv * 4096f));
			GameObject s = GameObject.CreatePrimitive (PrimitiveType.Cube);
			s.transform.position = CardboardUtils.uv_to_spherical (depth, uv.x, uv.y);
			s.transform.localScale = new Vector3 (60f, 60f, 60f);
		}
	}

	/// <summary>
	/// Sets inited and builds the per-eye screens. In feed mode it captures the feed's fetch state,
	/// then loads the feed's app icon when no panorama is active, or otherwise the panorama url
	/// with its icon url, and then builds the strip. Outside feed mode it loads the panorama's
	/// local_url_rawimage. With no feed and no active panorama, nothing is loaded.
	/// </summary>
	private void init() {
		inited = true;
		generate_screen_objects ();
		setup_screen_objects ();

		if (feed_mode && TouristicFeed.active != null) {
			fetch_completed = TouristicFeed.active.is_fetched();
			if (TouristicPanorama.active == null) {
				Debug.Log (" TouristicPanorama.active is null");
				play (TouristicFeed.active.get_ui_instance ().app_icon_rawimage, string.Empty);
			} else {
				play (TouristicPanorama.active.url, TouristicPanorama.active.icon_url);
			}
			update_feeds ();
		}

		if (!feed_mode && TouristicPanorama.active != null) {
			play (TouristicPanorama.active.get_ui_instance ().local_url_rawimage, string.Empty);
		}
	}

	/// <summary>
	/// Runs each frame until the feed reports it is fetched. It then marks links and hotspots dirty
	/// so that update_list, which was waiting, rebuilds them, and it reloads the active panorama.
	/// </summary>
	private void check_feed_fetch() {
		if (fetch_completed) {
			return;
		}

		if (TouristicFeed.active.is_fetched ()) {
			fetch_completed = true;
			Debug.Log ("TouristicFeed.active.is_fetched ()");
			dirty_all ();
			if (TouristicPanorama.active != null) {
				play (TouristicPanorama.active.url, TouristicPanorama.active.icon_url);
			}
		}
	}

	private void init_hud_loading() {	
		hud_loading = GameObject.Find ("hud_loading");
	}

	/// <summary>
	/// The loading HUD shows while screen_left carries at least one TextureLoadFromUrl component;
	/// the activeSelf checks call SetActive only on a change.
	/// </summary>
	private void check_image_loaded() {
		if (screen_left != null && hud_loading != null) {
			if (screen_left.GetComponents<TextureLoadFromUrl> ().Count() > 0) {
				if (!hud_loading.activeSelf) {
					hud_loading.SetActive (true);
				}
			} else {
				if (hud_loading.activeSelf) {
					hud_loading.SetActive (false);
				}
			}
		}
	}

	private void play(string path, string icon_path = "") {
		play_image (path, icon_path);
	}

	/// <summary>
	/// With an icon path, only the left screen loads, and the callback then gives the right screen
	/// the same material, so both eyes share one texture. Without an icon path, each screen loads
	/// the path on its own. The default "" equals string.Empty and picks that second branch.
	/// </summary>
	private void play_image(string path, string icon_path) {
		if (icon_path != string.Empty) {
			screen_left.load_from_url (path, icon_path, () => {
				screen_right.renderer.material = screen_left.renderer.material;
			});
		} else {
			screen_left.load_from_url (path);
			screen_right.load_from_url (path);
		}
	}

	private void play_movie(string path) {
		EasyMovieTextureManager.get_instance ().load_and_play (path, true, true, screen_left, false, true);
		control = screen_left.GetComponent<MediaPlayerCtrl> ();
		screen_right.renderer.material = screen_left.renderer.material;		
	}

	/// <summary>
	/// Requires generate_screen_objects to have set both originals. Each copy is parented to root
	/// and placed on its eye's CardboardEye layer id, then scaled to 60 at the origin with identity
	/// rotation.
	/// </summary>
	private void setup_screen_objects() {		
		Vector3 position = Vector3.zero;
		Quaternion rotation = Quaternion.identity;

		screen_left = Instantiate (screen_left_original) as GameObject;
		screen_left.transform.parent = root_object.transform;			
		screen_left.layer = CardboardEye.left_eye_layer_id;

		screen_right = Instantiate (screen_right_original) as GameObject;
		screen_right.transform.parent = root_object.transform;			
		screen_right.layer = CardboardEye.right_eye_layer_id;

		screen_left.transform.localScale = new Vector3 (60f, 60f, 60f);
		screen_right.transform.localScale = new Vector3 (60f, 60f, 60f);
		screen_left.transform.rotation = rotation;
		screen_left.transform.position = position;
		screen_right.transform.rotation = rotation;
		screen_right.transform.position = position;
	}

	/// <summary>
	/// Chooses prefabs by Core's active player mode. Single, Single180 and Spherical use one model
	/// for both eyes, while the stereo modes use a left/right or top/bottom pair. A mode not listed
	/// leaves both originals unassigned.
	/// </summary>
	private void generate_screen_objects() {
		switch (Core.get_instance().active_player_mode) {
		case VRUtils.VRType.Single:
			screen_left_original = Resources.Load (screen_single_model) as GameObject;
			screen_right_original = Resources.Load (screen_single_model) as GameObject;
			break;

		case VRUtils.VRType.Single180:
			screen_left_original = Resources.Load (half_sphere) as GameObject;
			screen_right_original = Resources.Load (half_sphere) as GameObject;
			break;

		case VRUtils.VRType.LeftRight:
			screen_left_original = Resources.Load (screen_left_model) as GameObject;
			screen_right_original = Resources.Load (screen_right_model) as GameObject;
			break;

		case VRUtils.VRType.TopBottom:
			screen_left_original = Resources.Load (screen_top_model) as GameObject;
			screen_right_original = Resources.Load (screen_bottom_model) as GameObject;
			break;

		case VRUtils.VRType.Spherical:
			screen_left_original = Resources.Load (sphere_model) as GameObject;
			screen_right_original = Resources.Load (sphere_model) as GameObject;
			break;

		case VRUtils.VRType.LeftRight180:
			screen_left_original = Resources.Load (half_sphere_left) as GameObject;
			screen_right_original = Resources.Load (half_sphere_right) as GameObject;
			break;
	   }
	}

	/// <summary>
	/// Starts a 5-second countdown; a repeat event while one is running is ignored and does not
	/// restart it.
	/// </summary>
	private void on_head_reset(object data) {
		if (!head_reset_start) {			
			head_reset_start_time = TimeUtils.now_in_milliseconds();
			head_reset_time = head_reset_duration;
			head_reset_start = true;
		}
	}

	/// <summary>
	/// Recomputes the remaining time each frame and shows whole seconds by integer division, so
	/// 3400 ms left shows 3 and 999 ms shows 0. Once the remaining time drops below zero, the
	/// countdown stops and the reset is applied.
	/// </summary>
	private void on_update_head_reset() {
		if (head_reset_start) {
			head_reset_time = head_reset_duration - TimeUtils.elapsed_in_milliseconds (head_reset_start_time);
			Core.get_instance().set_overlay_text ("Head resets in \n" + (head_reset_time / 1000) + " seconds");
			if (head_reset_time < 0) {
				head_reset_time = 0;
				head_reset_start = false;
				Core.get_instance().set_overlay_text ("Head angle is updated");
				do_head_reset ();
			}
		}
	}

	/// <summary>
	/// Turns the root, which parents both eye screens, to the head's current rotation.
	/// </summary>
	private void do_head_reset() {
		root_object.transform.rotation = head_object.transform.rotation;
	}

	private void dirty_all() {
		TouristicLink.set_dirty ();
		TouristicHotspot.set_dirty ();
	}

	/// <summary>
	/// In feed mode nothing is built until the fetch completes. Both flags are cleared and both
	/// lists are rebuilt together, even if only one of them changed.
	/// </summary>
	private void update_list() {
		if (feed_mode && !fetch_completed) {
			return;
		}

		if (TouristicLink.is_dirty () || TouristicHotspot.is_dirty ()) {
			TouristicLink.clean_dirty ();
			TouristicHotspot.clean_dirty ();
			update_links ();
			update_hotspots ();
		}
	}

	/// <summary>
	/// Destroys every previous link object, then creates one for each link whose panorama is the
	/// active one.
	/// </summary>
	private void update_links () {
		foreach( GameObject go in link_objects ) {
			Destroy( go );
		}
		link_objects.Clear ();

		foreach(TouristicLink link in  TouristicLink.instances.Where(l => l.panorama.Is (TouristicPanorama.active))) {
			link_objects.Add (link.create_go (edit_mode));
		}
	}

	private void update_hotspots() {
		foreach (GameObject go in hotspot_objects) {
			Destroy (go);
		}
		hotspot_objects.Clear ();

		foreach (TouristicHotspot hotspot in TouristicHotspot.instances.Where(l => l.panorama.Is (TouristicPanorama.active))) {
			hotspot_objects.Add (hotspot.create_go (edit_mode));
		}

		// In feed mode the panorama's license object joins the hotspot list, so it is destroyed
		// and rebuilt along with the hotspots.
		if (feed_mode && TouristicPanorama.active != null) {
			hotspot_objects.Add (TouristicPanorama.active.create_license (edit_mode));
		}
	}

	/// <summary>
	/// Shows up to feed_count feeds after the active one. With 8 feeds and the active one at index
	/// 4, the range runs from 5 to 10, clamped to 8, so feeds 5 to 7 are created. Because the range
	/// ran past the end, more feeds are fetched, and the callback sets feed_dirty for a rebuild. An
	/// active feed not in the list gives IndexOf -1, so the range starts at 0.
	/// </summary>
	private void update_feeds() {		
		feed_dirty = false;

		foreach (GameObject go in feed_objects) {
			Destroy (go);
		}
		feed_objects.Clear ();

		int from_index = TouristicFeed.instances.IndexOf (TouristicFeed.active) + 1;
		int to_index = from_index + feed_count;
		Debug.Log ("from_index:" + from_index + " count:" + TouristicFeed.instances.Count);
		bool need_fetching = false;
		if (from_index > TouristicFeed.instances.Count) {
			from_index = TouristicFeed.instances.Count;
			need_fetching = true;
		}

		if (to_index > TouristicFeed.instances.Count) {
			to_index = TouristicFeed.instances.Count;
			need_fetching = true;
		}

		for (int i = from_index; i < to_index; i++) {
			feed_objects.Add (TouristicFeed.instances[i].create_go (i, feed_count));
		}
		if (need_fetching) {
			TouristicFeed.get_feeds(() => {
				feed_dirty = true;
			},false);
		}
	}

	/// <summary>
	/// Removes the feed strip objects but leaves feed_dirty as it is, so a pending rebuild still
	/// runs.
	/// </summary>
	private void clear_feeds(object data) {
		foreach (GameObject go in feed_objects) {
			Destroy (go);
		}
		feed_objects.Clear ();
	}
}
