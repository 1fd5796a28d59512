/*
 * Holds one global feed entry and the static paging state used to load feed pages into a shared
 * list. get_feeds pages with a fixed size of 11 and checks the global count before every page
 * after the first. do_get_feed advances the skip only after the list task completes. Fetch loads
 * the entry's app, then its panoramas, links and hotspots one after another, appending each to
 * that class's static list and setting a per-step flag that is_fetched combines.
 */
using UnityEngine;
using Parse;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;

public class TouristicFeed : ParseModel {

	public ParseObject app;
	public string user_name = string.Empty;
	public string user_icon_url = string.Empty;
	public string app_name = string.Empty;
	public string app_description = string.Empty;
	public string app_icon_url = string.Empty;
	public float user_app_count = 0;
	public float user_follower_count = 0;
	public float app_panorama_count = 0;
	public float app_hotspot_count = 0;
	public float app_link_count = 0;
	public float app_like_count = 0;
	public float app_visitor_count = 0;
	public static TouristicFeed active = null;
	public static List<TouristicFeed> instances = new List<TouristicFeed>();
	/// <summary>
	/// These are shared by all callers. For example, after two pages feed_skip is 22, and the next
	/// page is requested only if the global count exceeds 22.
	/// </summary>
	private static int feed_limit = 11;
	private static int feed_skip = 0;
	/// <summary>
	/// Set at the start of get_feeds and cleared only in do_get_feed's continuation.
	/// </summary>
	public static bool getting_feeding = false;

	private TouristicFeedUI ui_instance = null;
	public TouristicFeedUI get_ui_instance(){
		if (ui_instance == null)
			ui_instance = new TouristicFeedUI ();
		ui_instance.sync (this);
		return ui_instance;
	}

	public static Task<int> get_count () {
		var constraints = new Dictionary<string, object> () {
			{ "global", true }
		};
		return ParseUtils.get_instance ().get_count<TouristicFeed> (constraints);
	}

	public static Task get_list (int limit, int skip) {
		var constraints = new Dictionary<string, object> () {
			{ "global", true },
			{ "limit", limit },
			{ "skip", skip },
			{ "order-by-descending", "updatedAt" },
		};
		return ParseUtils.get_instance ().get_list<TouristicFeed> ((List<TouristicFeed> feeds) => {
			Debug.Log ("success:" + feeds.Count);
			// Results are appended, never replacing earlier pages.
			instances.AddRange (feeds);
		}, (string t) => {
			Debug.Log ("error");
		}, constraints);
	}

	/** initial  */

	private bool app_fetched = false;
	private bool panorama_fetched = false;
	private bool link_fetched = false;
	private bool hotspot_fetched = false;
	/// <summary>
	/// Each ContinueWith runs whether or not the previous step failed. Unwrap makes the next step
	/// wait for the inner list task rather than just for its creation.
	/// </summary>
	public Task Fetch() {
		clear_fetched ();
		return
			ParseUtils.get_instance().get <TouristicApp>(
				app,
				(TouristicApp a) => {
					app_fetched = true;
					TouristicApp.instances.Add (a);	
					Debug.Log ("app_fetched");
					a.user_fetch_async ();
					
				}
			).ContinueWith(
				t => {
					
					// Passing false appends this app's panoramas to the existing static list
					// instead of replacing it.
					return TouristicPanorama.get_list (
						app, 
						false, 
						() => {
							panorama_fetched = true;
							Debug.Log ("panorama_fetched");
							if ( TouristicPanorama.active == null ) {
								// The root panorama of the app fetched above, whichever app is active.
								var root_panorama = TouristicPanorama.instances.FirstOrDefault(p=>p.Is( TouristicApp.instances.Last(a=>a.Is(app)).root_panorama));
								if ( root_panorama != null ) TouristicPanorama.active = root_panorama;
							}
						}
					);

				}
			).Unwrap().ContinueWith(
				t => {
					return TouristicLink.get_list (
						app, 
						false, 
						() => {
							link_fetched = true;
							Debug.Log ("link_fetched");
						}
					);
				}
			).Unwrap().ContinueWith(
				t => {
					return TouristicHotspot.get_list (
						app, 
						false, 
						() => {
							hotspot_fetched = true;
							Debug.Log ("hotspot_fetched");
						}
					);
				}
			).Unwrap().ContinueWith(
				t => {
					return t;
				}
			);
	}

	public void clear_fetched () {
		app_fetched = false;
		panorama_fetched = false;
		link_fetched = false;
		hotspot_fetched = false;
	}

	public bool is_fetched () {
		return app_fetched && panorama_fetched && link_fetched && hotspot_fetched;
	}

	public GameObject create_go (int index, int count) {
		
		// index/count spreads entries across the horizontal range; for example, index 2 of 4 gives
		// 2048, a u of 0.5. count must be nonzero.
		float size_x = 4096f * index / count;
		float size_y = 3500;
		var v = CardboardUtils.uv_to_spherical (
			500f, 
			size_x / 4096f,
			size_y / 4096f
		);
		return FocusButtonUtil.create_generic_button (
			v,
			3f,
			90f,
			"Textures/filtered/android_icons_white/ic_action_airplane_mode_off",
			new Vector3(18f, 9f, 9f),
			"on_feed_pressed",
			get_ui_instance().vr_text,
			14,
			null,
			get_ui_instance().app_icon_rawimage, 
			this
		);
	}

	public static void get_feeds (Action action, bool clear = false) {
		if ( clear ) feed_skip = 0;
		getting_feeding = true;
		if (feed_skip > 0) {
			TouristicFeed.get_count().ContinueWith(
				t => {
					Debug.Log ( t.Result + " " + feed_skip);
					if ( t.Result > feed_skip ) {
						do_get_feed (action);
					} else {
						Debug.Log ("no more feed");
					}
				}
			);
		} else {
			do_get_feed (action);
		}
	}
	private static void do_get_feed (Action action) {
		TouristicFeed.get_list(feed_limit, feed_skip).ContinueWith(
			t => {
				feed_skip += feed_limit;
				if ( action != null ) action.Invoke ();
				getting_feeding = false;
			}
		);
	}
}
