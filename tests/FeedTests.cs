/*
 * Tests the public feed of published tours and its viewer. tour saves an app and, when given a
 * width, two panoramas of generated images plus a link and a hotspot, then adds the app's feed
 * entry; load_feed and open drive the feed scene, and view, shown and all read the objects the
 * viewer builds. Tours get different widths, so the texture width on each eye's layer tells which
 * panorama the player shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FeedTests : AppTest
{
	/// <summary>
	/// This is the feed list built by the latest load_feed; names and open read from it.
	/// </summary>
	uGUIListGeneric list;

	/// <summary>
	/// A tour with its feed entry; with a width, two panoramas (the root that wide, the next half as
	/// wide), a link from the root to the next and a hotspot on the root.
	/// </summary>
	TouristicApp tour(string name, int width = 0, bool published = true)
	{
		var app = new TouristicApp { name = name, publish_global = published };
		save(app);
		if(width > 0) {
			var root = panorama(app, name, width);
			// The next panorama is half as wide, so following the link halves the width the eyes
			// show.
			var next = panorama(app, name + "_next", width / 2);
			save(new TouristicLink(app.parse_object, root.parse_object, next.parse_object, 1024, 2048));
			save(new TouristicHotspot(app.parse_object, root.parse_object, 2048, 2048));
			app.update_root_panorama(root.parse_object).Wait();
		}
		// Every tour gets a feed entry, even an unpublished one, so the feed itself must leave out
		// hidden tours.
		app.feed(null).Wait();
		return app;
	}

	TouristicPanorama panorama(TouristicApp app, string name, int width)
	{
		// Each image is width by width/2 and each icon 4 by 2; the author is the tour name, which
		// the license text later shows.
		var p = new TouristicPanorama(app.parse_object, name, "file://" + image(name + ".png", width, width / 2), null, null);
		p.icon_url = "file://" + image(name + "_icon.png", 4, 2);
		p.license = "4";
		p.author = name;
		save(p);
		return p;
	}

	void load_feed()
	{
		Application.LoadLevel("touristic_feed");
		build("Canvas");
		list = build_list("feed_list", "app_name_text", "app_panorama_count_text", "app_visitor_count_text", "on_feed_item");
		run_frames(2);
	}

	List<string> names()
	{
		return rows(list).Select(r => text(r, "app_name_text")).ToList();
	}

	/// <summary>
	/// Lists the feed, taps the row at index and waits at touristic_feed_start until the tour is fetched.
	/// </summary>
	void open(int index)
	{
		load_feed();
		// Rows arrive asynchronously, so this waits until the row at the index exists.
		run_until(() => rows(list).Count > index);
		tap("on_feed_item", rows(list)[index].transform.FindChild("on_feed_item").gameObject);
		wait_level("touristic_feed_start");
		run_until(() => TouristicFeed.active.is_fetched());
	}

	/// <summary>
	/// Builds the viewer's "root" and "Head" in the player just loaded and runs until both screens show
	/// the image of that width.
	/// </summary>
	static void view(int width)
	{
		build("root");
		build("Head");
		// Both eye layers must show the width, so the panorama is drawn for each eye.
		run_until(() => shown(CardboardEye.left_eye_layer_id) == width && shown(CardboardEye.right_eye_layer_id) == width);
	}

	/// <summary>
	/// Returns the texture width of the first child of root on the layer that has a texture, or 0
	/// while none is loaded.
	/// </summary>
	static int shown(int layer)
	{
		foreach(Transform kid in GameObject.Find("root").transform) {
			if(kid.gameObject.layer == layer && kid.gameObject.renderer.material.mainTexture != null) {
				return kid.gameObject.renderer.material.mainTexture.width;
			}
		}
		return 0;
	}

	static List<GameObject> all(string name)
	{
		var found = new List<GameObject>();
		// Each match is renamed "found" so the next Find returns another object; the loop stops
		// when none is left, and the objects keep the new name.
		for(GameObject go; (go = GameObject.Find(name)) != null; go.name = "found") {
			found.Add(go);
		}
		return found;
	}

	static int visits(string key, ParseObject value)
	{
		return ParseObject.GetQuery("TouristicVisitor").WhereEqualTo(key, value).CountAsync().Result;
	}

	[Fact]
	public void the_feed_lists_published_tours_newest_first_by_pages_and_afresh_on_reload()
	{
		load_feed();
		// Before any tour exists, the feed shows no banner and no rows.
		run_frames(3);
		Assert.Empty(BannerView.shown);
		Assert.Empty(rows(list));

		sign_in();
		// Thirteen tours are saved and one is unpublished; the first page holds 11 rows, "last"
		// then t11 down to t2, so t1 waits for the next page.
		for(int i = 1; i <= 11; i++) {
			tour("t" + i);
		}
		tour("last", 16);
		tour("hidden", 0, false);
		load_feed();
		run_until(() => rows(list).Count == 11 && names().All(n => n != ""));
		Assert.Equal(new[] { "last" }.Concat(Enumerable.Range(1, 10).Select(i => "t" + (12 - i))), names());
		// "last" was made with a width, so it has two panoramas, hence "2 Scenes".
		Assert.Equal("2 Scenes", text(rows(list)[0], "app_panorama_count_text"));
		Assert.Equal("0 visitors", text(rows(list)[0], "app_visitor_count_text"));
		Assert.Single(BannerView.shown);

		var contents = list.transform.FindChild("Contents");
		// Scrolling near the end loads the page with t1; scrolling further adds nothing once all
		// 12 are listed.
		contents.localPosition = new Vector3(0, 200, 0);
		run_until(() => rows(list).Count == 12);
		contents.localPosition = new Vector3(0, 1000, 0);
		run_frames(10);
		Assert.Equal(12, rows(list).Count);

		// Reload starts again from the first page, so the newly saved tour heads the list and the
		// count returns to 11.
		tour("fresh");
		contents.localPosition = Vector3.zero;
		tap("on_reload");
		run_until(() => rows(list).Count == 11 && names()[0] == "fresh");

		// The banner is gone once the feed start scene loads.
		Application.LoadLevel("touristic_feed_start");
		Assert.Empty(BannerView.shown);
	}

	[Fact]
	public void tapping_a_row_fetches_its_tour_makes_it_active_and_opens_the_start_and_a_fetch_finds_its_own_root()
	{
		sign_in();
		var other = tour("other", 16);
		var mine = tour("mine", 32);
		// Row 1 is other, saved before mine, and only its two panoramas, link and hotspot are
		// fetched.
		open(1);
		Assert.True(TouristicApp.active.Is(other.parse_object));
		Assert.Equal(2, TouristicPanorama.instances.Count(p => p.app.Is(other.parse_object)));
		Assert.Equal(2, TouristicPanorama.instances.Count);
		Assert.True(TouristicLink.instances.Single().app.Is(other.parse_object));
		Assert.True(TouristicHotspot.instances.Single().app.Is(other.parse_object));

		TouristicPanorama.active = null;
		var feed = TouristicFeed.instances[0];
		// After 200 more hotspots are added to mine, fetching this entry still makes mine's root
		// the active panorama.
		for(int i = 0; i < 200; i++) {
			save(new TouristicHotspot(mine.parse_object, mine.root_panorama, 0, 0));
		}
		feed.Fetch().Wait();
		Assert.True(feed.is_fetched());
		Assert.True(TouristicPanorama.active.Is(mine.root_panorama));
	}

	[Fact]
	public void each_play_button_sets_the_view_saves_records_a_visit_and_plays_the_root()
	{
		sign_in();
		var app = tour("mine", 32);
		open(0);
		var toggle = build<Toggle>("on_feed_everyplay_enabled");
		// A tap with isOn true stores the choice; the start handler then restores the toggle from
		// it, turning it back on.
		toggle.isOn = true;
		tap("on_feed_everyplay_enabled", toggle.gameObject);
		toggle.isOn = false;
		tap("on_feed_everyplay_enabled_start", toggle.gameObject);
		Assert.True(toggle.isOn);

		var plays = new[] {
			("on_feed_play_single_touch", VRUtils.VRHeadTrakingMode.Nothing, false),
			("on_feed_play_single_gyro", VRUtils.VRHeadTrakingMode.Rich, false),
			("on_feed_play_vr", VRUtils.VRHeadTrakingMode.Rich, true),
		};
		// Each play button opens the player with the same mode and dual-view pairs as the app
		// preview.
		foreach(var (name, mode, dual) in plays) {
			load("touristic_feed_start");
			tap(name);
			Assert.Equal("touristic_feed_play_vr", Application.loadedLevelName);
			Assert.Equal(mode, Core.get_instance().headtracking_mode);
			Assert.Equal(dual, Core.get_instance().dual_view);
		}
		// The saved storable keeps the recording choice, recording is running, and each of the
		// three plays records a visit on the root.
		Assert.True(CoreStorable.load().feed_everyplay_enabled);
		Assert.True(Everyplay.IsRecording());
		Assert.True(TouristicPanorama.active.Is(app.root_panorama));
		run_until(() => visits("panorama", app.root_panorama) == 3);
	}

	[Fact]
	public void the_player_shows_the_tour_and_moves_by_hotspot_link_and_feed_card()
	{
		sign_in();
		tour("third");
		var next = tour("next", 24);
		tour("mine", 32);
		open(0);
		// Recording is switched on in the storable before play, so on_back later has a recording
		// to stop.
		Core.get_instance().storable.feed_everyplay_enabled = true;
		tap("on_feed_play_vr");
		// mine's root is 32 wide.
		view(32);
		Assert.NotNull(GameObject.Find("touristic_scene_vr"));
		run_until(() => GameObject.Find("on_hotspot_pressed") != null && GameObject.Find("license") != null);
		Assert.NotNull(GameObject.Find("on_link_pressed"));
		var license = GameObject.Find("license").transform.Cast<Transform>().Single().gameObject;
		var license_text = build<Text>("license_text", license);
		// The license text ends with the author, which panorama sets to the tour name.
		run_until(() => license_text.text == "Creative Commons Attribution License is reserved by \nmine");
		// Cards for the two other tours, including third with no panoramas, sit 500 units from the
		// origin, each at its own place.
		var cards = all("on_feed_pressed");
		Assert.Equal(new[] { "next", "third" }, cards.Select(c => c.GetInstance<TouristicFeed>().app_name));
		Assert.All(cards, c => Assert.Equal(500.0, c.transform.position.magnitude, 1));
		Assert.NotEqual(cards[0].transform.position, cards[1].transform.position);

		tap("on_hotspot_pressed", GameObject.Find("on_hotspot_pressed"));
		run_until(() => GameObject.Find("opened_hotspot") != null);

		// The link leads to mine_next, which is 16 wide.
		tap("on_link_pressed", GameObject.Find("on_link_pressed"));
		Assert.Equal("mine_next", TouristicPanorama.active.name);
		view(16);

		// Within a frame of the card tap, every renamed card is gone; root is then rebuilt with
		// next's 24-wide root, and a visit to that app is recorded.
		tap("on_feed_pressed", all("on_feed_pressed")[0]);
		UnityHost.run_frame();
		Assert.Null(GameObject.Find("found"));
		run_until(() => GameObject.Find("root") == null);
		view(24);
		Assert.True(TouristicApp.active.Is(next.parse_object));
		run_until(() => visits("app", next.parse_object) == 1);

		// The card opened here leads to a tour without panoramas, so output is captured to show
		// that active stays null and no exception is logged.
		var stdout = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		tap("on_feed_pressed", GameObject.Find("on_feed_pressed"));
		run_until(() => GameObject.Find("root") == null);
		build("root");
		build("Head");
		run_frames(5);
		Console.SetOut(stdout);
		Assert.Null(TouristicPanorama.active);
		Assert.DoesNotContain("Exception", log.ToString());

		// on_back stops the recording and returns to the feed.
		Assert.True(Everyplay.IsRecording());
		tap("on_back");
		Assert.False(Everyplay.IsRecording());
		Assert.Equal("touristic_feed", Application.loadedLevelName);
	}
}
