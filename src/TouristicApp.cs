/*
 * Model of a tour stored in Parse through ParseModel, with like and visitor counts fetched lazily.
 * The counts start at -1, and start_counts asks for them once; visit clears the counting flag so
 * the next read asks again. feed runs do_feed, which finds this app's feed entry or makes one,
 * fetches the owner and the root panorama, then fills the entry with names, the root's icon and
 * counts of panoramas, hotspots, links, likes, visitors and the owner's apps before saving it.
 * Counts come from global queries filtered by app, or by class_name and class_id for likes.
 */
using UnityEngine;
using Parse;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A tour: its panoramas, links and hotspots point at it, and its root panorama is where viewing
/// starts. Published tours have one TouristicFeed entry that feed() keeps up to date.
/// </summary>
public class TouristicApp : ParseModel {

	public string name = string.Empty;
	public string description = string.Empty;
	public ParseUser user;
	public ParseObject root_panorama;
	public bool publish_global = false;
	public static TouristicApp active = null;
	public static List<TouristicApp> instances = new List<TouristicApp>();

	/// <summary>
	/// -1 means no count has arrived yet.
	/// </summary>
	private int like_count = -1;
	private int visitor_count = -1;
	private bool counting = false;

	public TouristicApp () {
	}

	/** UI */
	private TouristicAppUI ui_instance = null;
	/// <summary>
	/// The UI object is made once and synced from this model on every call, and InstanceHolder
	/// calls this each frame while it fills its GameObject.
	/// </summary>
	public TouristicAppUI get_ui_instance(){
		if ( ui_instance == null ) ui_instance = new TouristicAppUI ();
		ui_instance.sync (this);
		return ui_instance;
	}

	public void set_default_name () {
		name = "My Tour " + DateTime.Now.ToString ("yyyy-MM-dd");
	}

	public bool is_published () {
		return publish_global;
	}

	public Task update_root_panorama (ParseObject panorama) {
		root_panorama = panorama;
		return SaveAsync ();
	}

	public Task user_fetch_async () {
		return user.FetchIfNeededAsync ();
	}

	/// <summary>
	/// -1 until the count arrives; asking starts the count.
	/// </summary>
	public int get_like_count () {
		start_counts ();
		return like_count;
	}

	public int get_visitor_count () {
		start_counts ();
		return visitor_count;
	}

	private void start_counts () {
		// Without a saved parse_object there is nothing to filter on, so both counts stay -1;
		// counting stays set until visit clears it.
		if ( counting || parse_object == null ) return;
		counting = true;
		ParseUtils.get_instance ().get_count<TouristicLike> (like_constraints ()).ContinueWith (t => {
			// A faulted count keeps the earlier value.
			if ( !t.IsFaulted ) like_count = t.Result;
		});
		ParseUtils.get_instance ().get_count<TouristicVisitor> (app_constraints ()).ContinueWith (t => {
			if ( !t.IsFaulted ) visitor_count = t.Result;
		});
	}

	/// <summary>
	/// Records a visit to the active panorama of this app; the visitor count is asked again after.
	/// </summary>
	public void visit () {
		var visitor = new TouristicVisitor ();
		visitor.app = parse_object;
		visitor.panorama = TouristicPanorama.active == null ? null : TouristicPanorama.active.parse_object;
		// counting clears when the save ends, failed or not, so the next get_like_count or
		// get_visitor_count asks again.
		visitor.SaveAsync ().ContinueWith (t => {
			counting = false;
		});
	}

	/// <summary>
	/// While published, creates or updates the feed entry of this app, then calls action. A failure
	/// is logged, and action is called all the same.
	/// </summary>
	public Task feed (Action action) {
		return do_feed ().ContinueWith (t => {
			if ( t.IsFaulted ) Debug.Log ("feed failed " + t.Exception.ToString ());
			if ( action != null ) action ();
		});
	}

	private async Task do_feed () {
		// An unpublished app returns at once, and feed still calls its action.
		if ( !is_published () ) return;

		TouristicFeed entry = null;
		await ParseUtils.get_instance ().get_list<TouristicFeed> (
			(List<TouristicFeed> items) => {
				entry = items.FirstOrDefault ();
			},
			(string e) => {
				Debug.Log ("error " + e);
			},
			app_constraints ()
		);
		// When the lookup fails or finds nothing, a new entry is made.
		if ( entry == null ) entry = new TouristicFeed ();

		// The owner is fetched so user_value can read its name and icon_url.
		await user.FetchIfNeededAsync ();
		var user_constraints = new Dictionary<string, object> () {
			{ "global", true },
			{ "equal", new Dictionary<string, object> () { { "user", user } } }
		};
		TouristicPanorama root = null;
		if ( root_panorama != null ) {
			await ParseUtils.get_instance ().get<TouristicPanorama> (root_panorama, (TouristicPanorama p) => {
				root = p;
			});
		}

		entry.app = parse_object;
		entry.user_name = user_value ("name");
		entry.user_icon_url = user_value ("icon_url");
		entry.app_name = name;
		entry.app_description = description;
		// Without a root panorama the entry keeps its earlier icon address.
		entry.app_icon_url = root == null ? entry.app_icon_url : root.icon_url;
		entry.app_panorama_count = await ParseUtils.get_instance ().get_count<TouristicPanorama> (app_constraints ());
		entry.app_hotspot_count = await ParseUtils.get_instance ().get_count<TouristicHotspot> (app_constraints ());
		entry.app_link_count = await ParseUtils.get_instance ().get_count<TouristicLink> (app_constraints ());
		// These awaits also refresh the fields that get_like_count and get_visitor_count return.
		like_count = await ParseUtils.get_instance ().get_count<TouristicLike> (like_constraints ());
		visitor_count = await ParseUtils.get_instance ().get_count<TouristicVisitor> (app_constraints ());
		entry.app_like_count = like_count;
		entry.app_visitor_count = visitor_count;
		entry.user_app_count = await ParseUtils.get_instance ().get_count<TouristicApp> (user_constraints);
		await entry.SaveAsync ();
	}

	private string user_value (string key) {
		string value;
		return user.TryGetValue<string> (key, out value) && value != null ? value : string.Empty;
	}

	private Dictionary<string, object> app_constraints () {
		return new Dictionary<string, object> () {
			{ "global", true },
			{ "equal", new Dictionary<string, object> () { { "app", parse_object } } }
		};
	}

	/// <summary>
	/// Likes name their target by class_name and class_id, so this reads ObjectId and needs a saved
	/// parse_object.
	/// </summary>
	private Dictionary<string, object> like_constraints () {
		return new Dictionary<string, object> () {
			{ "global", true },
			{ "equal", new Dictionary<string, object> () {
				{ "class_name", "TouristicApp" },
				{ "class_id", parse_object.ObjectId }
			} }
		};
	}
}
