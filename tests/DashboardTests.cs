/*
 * Tests the dashboard flow of the touristic app against the Parse store: loading a user's apps and
 * cached images, adding an app, editing an app and its panoramas, choosing a play mode, and
 * publishing to the feed. tour saves a complete app, dashboard loads a dashboard scene and builds
 * the app list it fills, and stored reads an object back from the store to check what was saved.
 * Tests sign in before saving, so the saved apps belong to that user.
 */
using System;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DashboardTests : AppTest
{
	/// <summary>
	/// A saved app of the signed-in user with a root panorama (a png behind a file:// url), a link and a hotspot.
	/// </summary>
	TouristicApp tour(string name, bool published = false)
	{
		// Each object refers back to the app through app.parse_object, and the row counts and the
		// app-only panorama list depend on that.
		var app = new TouristicApp { name = name, publish_global = published };
		save(app);
		var pano = new TouristicPanorama { app = app.parse_object, url = new Uri(image(name + ".png")).AbsoluteUri };
		save(pano);
		// Wait blocks until the root is stored, before the next save and before any dashboard
		// reads it.
		app.update_root_panorama(pano.parse_object).Wait();
		// The link joins the panorama to itself, which is enough for a link count of one.
		save(new TouristicLink { app = app.parse_object, panorama = pano.parse_object, to_panorama = pano.parse_object });
		save(new TouristicHotspot { app = app.parse_object, panorama = pano.parse_object });
		return app;
	}

	/// <summary>
	/// touristic_dashboard with its app_list and recording buttons, opened by touristic_dashboard_apply when sync.
	/// </summary>
	static uGUIListGeneric dashboard(bool sync = true)
	{
		// The apply scene loads the data and then moves on to touristic_dashboard; run_until waits
		// for that switch before widgets are built in it.
		Application.LoadLevel(sync ? "touristic_dashboard_apply" : "touristic_dashboard");
		run_until(() => Application.loadedLevelName == "touristic_dashboard");
		var list = build_list("app_list", "name_text", "app_panorama_count_text", "app_link_count_text", "app_hotspot_count_text",
			"published_text", "app_like_count_text", "on_app_preview", "on_app_edit", "on_app_publish");
		build("on_everyplay_recording_start");
		build("on_everyplay_recording_stop");
		// Two frames let the scene fill the list and set up the recording buttons.
		run_frames(2);
		return list;
	}

	/// <summary>
	/// Queries by the model's class name and object id and blocks on Result, so assertions see the
	/// stored fields rather than the in-memory model.
	/// </summary>
	static ParseObject stored(ParseModel model)
	{
		return ParseObject.GetQuery(model.GetType().Name).GetAsync(model.parse_object.ObjectId).Result;
	}

	[Fact]
	public void dashboard_apply_loads_the_global_caches_every_image_with_its_thumbnail_and_syncs_links_and_hotspots()
	{
		sign_in();
		save(new TouristicGlobal { debug_message = "kept" });
		tour("Kyoto");
		save(new TouristicInformation { url = new Uri(image("info.png")).AbsoluteUri });
		// This information gets a cache file before the dashboard loads; the file is found
		// unchanged afterwards, so an existing cache file is not fetched again.
		var cached = new TouristicInformation { url = "file:///nowhere/cached.png" };
		save(cached);
		File.WriteAllText(cached.local_cache_file_path(), "cached");
		dashboard();
		Assert.Equal("cached", File.ReadAllText(cached.local_cache_file_path()));
		// A saved global is loaded rather than replaced, so its debug message survives.
		Assert.Equal("kept", TouristicGlobal.instance.debug_message);
		Assert.Single(TouristicPanorama.instances);
		// Both informations are loaded, but only the fetched ones, not the pre-cached one, are
		// checked for a cache file and a thumbnail.
		Assert.Equal(2, TouristicInformation.instances.Count);
		foreach(TouristicCached made in TouristicPanorama.instances.Concat<TouristicCached>(TouristicInformation.instances.Where(i => !i.Is(cached.parse_object)))) {
			Assert.True(File.Exists(made.local_cache_file_path()) && File.Exists(made.local_thumbnail_file_path()));
		}
		Assert.Single(TouristicLink.instances);
		Assert.Single(TouristicHotspot.instances);
		// The first loaded app becomes the active one.
		Assert.Same(TouristicApp.instances[0], TouristicApp.active);
	}

	[Fact]
	public void without_apps_the_global_is_made_and_a_new_app_is_added_and_an_app_without_panoramas_goes_to_the_chooser()
	{
		sign_in();
		// With no apps, the apply scene goes to touristic_app_add with a new, not yet created app
		// active.
		load("touristic_dashboard_apply");
		wait_level("touristic_app_add");
		Assert.False(TouristicApp.active.created);
		// An app with no panoramas leads to the chooser instead; a global count of one shows that
		// the first run created the global and the second did not add another.
		save(new TouristicApp());
		load("touristic_dashboard_apply");
		wait_level("touristic_panorama_select_chooser");
		Assert.Equal(1, ParseObject.GetQuery("TouristicGlobal").CountAsync().Result);
	}

	[Fact]
	public void dashboard_lists_the_users_saved_apps_and_its_buttons_go_to_their_scenes()
	{
		// other is saved under user 2000; switching to 1000 for the rest means the dashboard must
		// leave other out.
		FB.local_user_id = "2000";
		sign_in();
		var other = tour("Other");
		FB.local_user_id = "1000";
		sign_in();
		var kyoto = tour("Kyoto", true);
		// The like is counted asynchronously, hence the run_until on the like text further down.
		save(new TouristicLike { class_name = "TouristicApp", class_id = kyoto.parse_object.ObjectId });
		save(new TouristicApp { name = "Nara" });
		var list = dashboard();
		// Rows are newest first, so Nara, saved last, is row 0 and Kyoto is row 1; Kyoto shows one
		// of each from tour, while Nara, saved bare, shows zero and Not Published.
		var row = rows(list)[1];
		Assert.Equal(new[] { "Kyoto", "1", "1", "1", "Published" }, new[] { "name_text", "app_panorama_count_text",
			"app_link_count_text", "app_hotspot_count_text", "published_text" }.Select(c => text(row, c)));
		Assert.Equal(new[] { "Nara", "0", "Not Published" }, new[] { "name_text", "app_hotspot_count_text", "published_text" }.Select(c => text(rows(list)[0], c)));
		run_until(() => text(row, "app_like_count_text") == "1");

		// Only the start button is active at first; starting a recording hides it and shows stop,
		// and stopping swaps them back.
		var start = GameObject.Find("on_everyplay_recording_start");
		Assert.Null(GameObject.Find("on_everyplay_recording_stop"));
		tap("on_everyplay_recording_start");
		var stop = GameObject.Find("on_everyplay_recording_stop");
		Assert.True(!start.activeSelf && Everyplay.IsRecording());
		tap("on_everyplay_recording_stop", stop);
		Assert.True(start.activeSelf && !stop.activeSelf && !Everyplay.IsRecording());

		// Putting other's app and an unsaved app into instances checks that the plain dashboard
		// still lists only the user's two saved apps.
		TouristicApp.instances.Add(other);
		TouristicApp.instances.Add(new TouristicApp());
		foreach(var (name, level) in new[] { ("on_app_preview", "touristic_app_preview_start"), ("on_app_edit", "touristic_app_edit_apply"),
			("on_app_publish", "touristic_app_publish_options") }) {
			// With recording not ready, neither recording button is left in the scene.
			Everyplay.ready = false;
			list = dashboard(false);
			Assert.Equal(2, rows(list).Count);
			Assert.Equal("Kyoto", text(rows(list)[1], "name_text"));
			Assert.Null(GameObject.Find("on_everyplay_recording_start") ?? GameObject.Find("on_everyplay_recording_stop"));
			// Each row button makes Kyoto the active app and loads its own scene.
			tap(name, child(rows(list)[1], name));
			Assert.True(TouristicApp.active.Is(kyoto.parse_object));
			Assert.Equal(level, Application.loadedLevelName);
		}
		dashboard(false);
		// on_app_add starts a new app that is not yet created.
		tap("on_app_add");
		Assert.False(TouristicApp.active.created);
		Assert.Equal("touristic_app_add", Application.loadedLevelName);
		dashboard(false);
		tap("on_back");
		Assert.Equal("touristic_feed", Application.loadedLevelName);
	}

	[Fact]
	public void a_new_app_starts_with_a_default_name_and_is_saved_with_what_was_typed()
	{
		sign_in();
		tour("Kyoto");
		dashboard();
		tap("on_app_add");
		var name = widget<InputField>("on_new_app_name_inputfield");
		var description = widget<InputField>("on_new_app_description_inputfield");
		run_frames(2);
		// The default name is "My Tour " followed by today's date as yyyy-MM-dd, so the expected
		// text is computed when the test runs.
		Assert.Equal("My Tour " + DateTime.Now.ToString("yyyy-MM-dd"), name.text);
		name.text = "Nara";
		// Each tap after typing hands the field's text to its handler.
		tap("on_new_app_name_inputfield");
		description.text = "Deer";
		tap("on_new_app_description_inputfield");
		tap("on_app_add");
		// The new app has no panoramas yet, so saving it leads to the panorama chooser.
		wait_level("touristic_panorama_select_chooser");
		var saved = TouristicApp.instances.Single(a => a.name == "Nara");
		Assert.Equal("Deer", saved.description);
		Assert.True(TouristicApp.active.Is(saved.parse_object));
	}

	[Fact]
	public void app_edit_shows_and_saves_the_app_and_lists_only_its_panoramas()
	{
		sign_in();
		tour("Nara");
		var app = tour("Kyoto");
		// A second Kyoto panorama, alongside Nara's own, checks that the edit list shows Kyoto's
		// two and no others.
		save(new TouristicPanorama { app = app.parse_object, name = "second" });
		// Kyoto, saved after Nara, is row 0 in the newest-first list.
		tap("on_app_edit", child(rows(dashboard())[0], "on_app_edit"));
		run_until(() => Application.loadedLevelName == "touristic_app_edit");
		var name = widget<InputField>("on_app_name_inputfield");
		var description = widget<InputField>("on_app_description_inputfield");
		var list = build_list("panorama_list", "on_panorama_edit");
		run_frames(2);
		Assert.Equal("Kyoto", name.text);
		Assert.Equal(2, rows(list).Count);
		Assert.All(rows(list), r => Assert.True(r.GetInstance<TouristicPanorama>().app.Is(app.parse_object)));
		name.text = "Kyoto 2";
		tap("on_app_name_inputfield");
		description.text = "Temples";
		tap("on_app_description_inputfield");
		// The name and description are saved in the background, so the stored object is polled
		// until both match.
		run_until(() => stored(app).Get<string>("name") == "Kyoto 2" && stored(app).Get<string>("description") == "Temples");

		var panorama = rows(list)[1].GetInstance<TouristicPanorama>();
		tap("on_panorama_edit", child(rows(list)[1], "on_panorama_edit"));
		// The tapped row's panorama becomes active before the scene editor loads.
		Assert.Same(panorama, TouristicPanorama.active);
		Assert.Equal("touristic_scene_edit", Application.loadedLevelName);
		Application.LoadLevel("touristic_app_edit");
		build_list("panorama_list");
		run_frames(2);
		tap("on_panorama_add");
		Assert.Equal("touristic_panorama_select_chooser", Application.loadedLevelName);
	}

	[Fact]
	public void app_made_goes_to_preview_or_edit_and_each_play_mode_opens_the_root_panorama()
	{
		sign_in();
		var app = tour("Kyoto");
		save(new TouristicPanorama { app = app.parse_object });
		dashboard();
		load("touristic_app_made");
		tap("on_app_edit");
		Assert.Equal("touristic_app_edit_apply", Application.loadedLevelName);
		load("touristic_app_made");
		tap("on_app_preview");
		Assert.Equal("touristic_app_preview_start", Application.loadedLevelName);
		// Single touch turns head tracking off, VR uses rich tracking with two views, and single
		// gyro uses rich tracking with one view.
		foreach(var (name, mode, dual) in new[] { ("on_app_play_single_touch", VRUtils.VRHeadTrakingMode.Nothing, false),
			("on_app_play_vr", VRUtils.VRHeadTrakingMode.Rich, true), ("on_app_play_single_gyro", VRUtils.VRHeadTrakingMode.Rich, false) }) {
			load("touristic_app_preview_start");
			// Clearing the active panorama shows that each play button sets it to the app's root.
			TouristicPanorama.active = null;
			tap(name);
			Assert.Equal(mode, Core.get_instance().headtracking_mode);
			Assert.Equal(dual, Core.get_instance().dual_view);
			Assert.True(TouristicPanorama.active.Is(app.root_panorama));
			Assert.Equal("touristic_scene_preview_vr", Application.loadedLevelName);
		}
	}

	[Fact]
	public void publishing_saves_the_app_as_published_and_its_tour_appears_in_the_feed()
	{
		sign_in();
		var app = tour("Kyoto");
		// The options scene for this unpublished app shows the global publish button.
		tap("on_app_publish", child(rows(dashboard())[0], "on_app_publish"));
		var globally = build("on_app_publish_globally");
		run_frames(2);
		Assert.True(globally.activeSelf);
		tap("on_app_publish_globally");
		wait_level("touristic_app_publish_global_completed");
		Assert.True(stored(app).Get<bool>("publish_global"));
		// Publishing adds a feed entry that records the app's panorama count, which is 1 for this
		// tour.
		var entry = ParseObject.GetQuery("TouristicFeed").FirstAsync().Result;
		Assert.Equal(1f, entry.Get<float>("app_panorama_count"));
		tap("on_what_next");
		Assert.Equal("touristic_feed", Application.loadedLevelName);
		var feed = build_list("feed_list", "app_name_text");
		run_until(() => rows(feed).Count == 1 && text(rows(feed)[0], "app_name_text") == "Kyoto");

		// Once the app is published, the options scene hides the global button.
		Application.LoadLevel("touristic_app_publish_options");
		globally = build("on_app_publish_globally");
		run_frames(2);
		Assert.False(globally.activeSelf);
		// The prompt's now button goes to the global apply scene, and its not-now button goes back
		// to the dashboard apply scene.
		load("touristic_app_publish_prompt");
		tap("on_app_publish_now");
		Assert.Equal("touristic_app_publish_global_apply", Application.loadedLevelName);
		load("touristic_app_publish_prompt");
		tap("on_app_not_now");
		Assert.Equal("touristic_dashboard_apply", Application.loadedLevelName);
	}
}
