/*
 * Tests the app's reusable Unity components on the AppTest host: the options and main scenes, UI
 * sync and event listeners, the placeholder dictionary, instance filling, lists, themes, URL image
 * loaders, the WWW and HTTP helpers, the movie player and the native background subtractor. Each
 * test builds named GameObjects with build or widget, advances the simulated player with
 * run_frames or run_until, and then checks widget state, the Core singleton or the loaded level.
 * Core, EventManager and uGUIDictionary keep shared state, so tests set their values before the
 * frames that read them. serve gives the network test real status codes and a request that never
 * gets an answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : AppTest
{
	/// <summary>
	/// Reports how many native objects are alive in the opencvforunity library; the subtractor test
	/// compares it before and after constructing and disposing.
	/// </summary>
	[DllImport("opencvforunity")]
	static extern int opencvforunity_live_count();

	/// <summary>
	/// Wraps the path returned by image in a Uri and returns its absolute address, so loaders read
	/// a generated picture whose width (64 by default) the tests check.
	/// </summary>
	string url(string name, int width = 64, int height = 32)
	{
		return new Uri(image(name, width, height)).AbsoluteUri;
	}

	/// <summary>
	/// Answers every path with the body, "/missing" with a 404, and "/slow" never.
	/// </summary>
	static HttpListener serve(string body)
	{
		var listener = new HttpListener();
		// Random.Next excludes its upper bound, so the port lies in 20000..59999; HttpListener
		// requires the prefix to end with a slash.
		listener.Prefixes.Add("http://127.0.0.1:" + new Random().Next(20000, 60000) + "/");
		listener.Start();
		// The loop runs on a pool thread, and GetContext blocks until the next request arrives.
		Task.Run(() => {
			while(true) {
				var c = listener.GetContext();
				// A /slow request is neither answered nor closed, so the client waits until its
				// own timeout; the ActionFromUrl timeout check depends on this.
				if(c.Request.Url.AbsolutePath == "/slow") { continue; }
				// The same body is sent with the 404, so callers must tell a missing path by its
				// status code, not by an empty body.
				c.Response.StatusCode = c.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
				c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
				// Closing the response completes the request before the loop waits for the next
				// one.
				c.Response.Close();
			}
		});
		return listener;
	}

	[Fact]
	public void options_change_the_fov_toggles_and_head_tracking_and_play_saves_and_goes_through_the_advertisement_to_main()
	{
		Application.LoadLevel("touristic_options");
		var fov = build<Text>("fov_text");
		var correction = widget<Toggle>("on_distotion_correction");
		var sticky = widget<Toggle>("on_sticky_screen");
		var modes = new[] { "rich", "simple", "nothing" }.Select(m => widget<Button>("on_head_track_" + m)).ToArray();
		run_frames(2);
		// These are the defaults after two frames: fov 120, both toggles on, and only the rich
		// head-tracking button's image enabled.
		Assert.Equal("120", fov.text);
		Assert.True(correction.isOn && sticky.isOn);
		Assert.Equal(new[] { true, false, false }, modes.Select(b => b.image.enabled));
		foreach(string e in new[] { "on_fov_minus_10", "on_fov_minus_1", "on_fov_plus_1", "on_fov_plus_10", "on_fov_plus_10" }) { tap(e); }
		Assert.Equal("110", fov.text);
		// The toggle is set off first and the tap then carries that state into Core; distortion
		// correction is not touched, so it stays on.
		sticky.isOn = false;
		tap("on_sticky_screen");
		Assert.False(Core.get_instance().use_sticky_screen);
		Assert.True(Core.get_instance().use_distortion_correction);
		tap("on_head_track_nothing");
		Assert.Equal(VRUtils.VRHeadTrakingMode.Nothing, Core.get_instance().headtracking_mode);
		Assert.Equal(new[] { false, false, true }, modes.Select(b => b.image.enabled));
		// auth_type is set just before play, so finding it in the storable loaded afterwards shows
		// that on_play saved Core's storable.
		Core.get_instance().storable.auth_type = "played";
		tap("on_play");
		// on_play opens the advertisement scene first; wait_level then runs until the
		// advertisement moves on to touristic_main.
		Assert.Equal("touristic_advertisement", Application.loadedLevelName);
		wait_level("touristic_main");
		Assert.Equal("played", CoreStorable.load().auth_type);
	}

	[Fact]
	public void main_shows_the_current_image_and_its_home_button_below_leads_home_once_looked_at()
	{
		// The image address is set in Core before the scene loads, because the main scene reads it
		// to texture the sphere.
		Core.get_instance().current_image_url = url("pano.png");
		Application.LoadLevel("touristic_main");
		var sphere = build<Renderer>("Sphere");
		var head = build("Head");
		run_frames(2);
		var home = GameObject.Find("FocusButtonTouristicHome(Clone)");
		// The home button sits 500 units straight below the origin, so it is in view only when the
		// head looks down.
		Assert.Equal(new Vector3(0, -500, 0), home.transform.position);
		Assert.False(home.GetComponent<FocusBehaviour>().focus);
		// The texture loads asynchronously, so frames are polled; its width of 64 is the default
		// that url passes to image.
		run_until(() => sphere.material.mainTexture != null);
		Assert.Equal(64, sphere.material.mainTexture.width);
		// A 90 degree turn about x pitches the view straight down at the button; keeping the gaze
		// there lets the focus button open touristic_home.
		head.transform.rotation = Quaternion.Euler(90, 0, 0);
		wait_level("touristic_home");
	}

	[Fact]
	public void sync_listeners_show_core_values_write_widget_changes_and_refresh_the_others()
	{
		// The cf_ prefix in an object's name binds it to the Core member named after the prefix,
		// and dots reach into nested members (cf_storable.auth_type). The name "fov" lacks the
		// prefix, so that text stays empty.
		var fov_text = build<Text>("cf_fov");
		var slider = build<Slider>("cf_fov");
		var toggle = build<Toggle>("cf_use_sticky_screen");
		var sticky_text = build<Text>("cf_use_sticky_screen");
		var input = build<InputField>("cf_storable.auth_type");
		var unbound = build<Text>("fov");
		foreach(var c in new Component[] { fov_text, slider, toggle, sticky_text, input, unbound }) { c.gameObject.AddComponent<UISyncListener>(); }
		Core.get_instance().storable.auth_type = "fb";
		run_frames(1);
		// Floats are shown with two decimals (60 becomes "60.00") and booleans as True or False.
		Assert.Equal(new[] { "60.00", "True", "fb", "" }, new[] { fov_text.text, sticky_text.text, input.text, unbound.text });
		Assert.True(toggle.isOn && slider.value == 60f);
		toggle.isOn = false;
		// on_sync_from_ui is called by hand to push the toggle into Core, and the other listeners
		// are refreshed at once, so the sticky text already reads False.
		toggle.GetComponent<UISyncListener>().on_sync_from_ui();
		Assert.False(Core.get_instance().use_sticky_screen);
		Assert.Equal("False", sticky_text.text);
		slider.value = 42.5f;
		input.text = "email";
		// refill reads the slider and the input field into Core and redraws the texts, so 42.5
		// reaches fov and the fov text shows "42.50".
		UISyncListener.refill();
		Assert.Equal(42.5f, Core.get_instance().fov);
		Assert.Equal("email", Core.get_instance().storable.auth_type);
		Assert.Equal("42.50", fov_text.text);
	}

	[Fact]
	public void event_listener_fires_start_click_and_value_change_events_with_its_object()
	{
		var got = new List<string>();
		// Each callback appends its event name followed by the name of the GameObject passed as
		// data, so the list records both which event fired and with which object.
		foreach(string e in new[] { "on_x_start", "on_x", "on_x_value_change" }) {
			EventManager.get_instance().add_callback(e, d => got.Add(e + ((GameObject)d).name));
		}
		var listener = build<UIEventListener>("on_x");
		// The first frame runs the listener's start, which fires on_x_start.
		run_frames(1);
		// on_click, on_toggle and on_inputfield each fire the plain on_x event, and only the
		// value-change call fires on_x_value_change, giving the five entries in this order.
		listener.on_click();
		listener.on_toggle();
		listener.on_inputfield();
		listener.on_inputfield_value_change();
		Assert.Equal(new[] { "on_x_starton_x", "on_xon_x", "on_xon_x", "on_xon_x", "on_x_value_changeon_x" }, got);
	}

	class Item { public string name; }

	class Items : List<Item> { }

	/// <summary>
	/// Cell's indexer sits beside its field; the expected 4 for s.cell.v shows the field is still
	/// read.
	/// </summary>
	struct Cell { public int v; public int this[int i] { get { return v; } } }

	/// <summary>
	/// The fields and properties cover numbers, a bool, a null string, a nested object, a list, a
	/// List subclass, a Unity vector, a DateTime and a struct, each reached by a dotted key under
	/// the prefix.
	/// </summary>
	class Sample
	{
		public int count = 3;
		public float ratio = 0.5f;
		public bool on = true;
		public string none = null;
		public Item best = new Item { name = "b" };
		public List<Item> items = new List<Item> { new Item { name = "x" }, new Item { name = "y" } };
		public Items more = new Items { new Item { name = "m" } };
		public Vector3 at = new Vector3(1, 2, 3);
		public System.DateTime day = new System.DateTime(2020, 1, 9);
		public Cell cell = new Cell { v = 4 };
		public string Label { get { return "L"; } }
		public Items More { get { return more; } }
	}

	[Fact]
	public void dictionary_keys_fields_properties_nested_objects_and_list_items_and_fills_only_known_placeholders()
	{
		// Tracing the expected text: s.none stays literal because a null field adds no key, and
		// s.items.2.name stays literal because the list has only indices 0 and 1. Properties such
		// as Label and More resolve like fields, and s.day.Day reads the DateTime's day property.
		uGUIDictionary.update_with_instance(new Sample(), "s");
		Assert.Equal("3 0.5 True b x y L y {{s.none}} {{s.items.2.name}} m m 2 9 4", uGUIDictionary.replace_text_with_dictionary(
			"{{s.count}} {{s.ratio}} {{s.on}} {{s.best.name}} {{s.items.0.name}} {{s.items.1.name}} {{s.Label}} {{s.items.1.name}} {{s.none}} {{s.items.2.name}} {{s.more.0.name}} {{s.More.0.name}} {{s.at.y}} {{s.day.Day}} {{s.cell.v}}"));
	}

	class Card : InstanceUI
	{
		/// <summary>
		/// Each field name matches a child object's name, and the child's widget decides how the
		/// value appears: text, an image fetched from a URL, or a sprite loaded from a resource
		/// path whose last segment becomes the sprite's name.
		/// </summary>
		public string title_text, photo_rawimage, icon_image = "Textures/filtered/icons/icon_hotspot";
	}

	[Fact]
	public void fill_ui_fills_the_named_children_refills_a_dirty_tracked_object_only_while_dirty_and_widgets_read_and_write()
	{
		var go = build("card");
		var title = build<Text>("title_text", go);
		var icon = build<Image>("icon_image", go);
		var photo = build<RawImage>("photo_rawimage", go);
		// Placeholders in field values are replaced from the dictionary during filling, so "Hi
		// {{who}}" shows "Hi Ann".
		uGUIDictionary.update("who", "Ann");
		var card = new Card { title_text = "Hi {{who}}", photo_rawimage = url("photo.png") };
		go.FillUIWithInstance(card);
		Assert.Equal("Hi Ann", title.text);
		Assert.Equal("icon_hotspot", icon.sprite.name);
		run_until(() => photo.texture != null);
		// A second fill with a changed field leaves the text alone until set_dirty marks the card,
		// so a filled instance is refilled only while it is dirty.
		card.title_text = "Bye";
		go.FillUIWithInstance(card);
		Assert.Equal("Hi Ann", title.text);
		card.set_dirty();
		go.FillUIWithInstance(card);
		Assert.Equal("Bye", title.text);

		var w = build("widget");
		// On an object that has none of these widgets, the getters return fallbacks: true for a
		// toggle, 0 for a slider and an empty string for an input field.
		Assert.True(uGUIExtensionUtils.on_toggle(w));
		Assert.Equal(0f, uGUIExtensionUtils.on_slider(w));
		Assert.Equal("", uGUIExtensionUtils.on_inputfield(w));
		w.AddComponent<Toggle>();
		w.AddComponent<Slider>();
		w.AddComponent<InputField>();
		// The _sync setters write the widget values that the getters then read back.
		uGUIExtensionUtils.on_toggle_sync(w, false);
		uGUIExtensionUtils.on_slider_sync(w, 2f);
		uGUIExtensionUtils.on_inputfield_sync(w, "t");
		Assert.False(uGUIExtensionUtils.on_toggle(w));
		Assert.Equal(2f, uGUIExtensionUtils.on_slider(w));
		Assert.Equal("t", uGUIExtensionUtils.on_inputfield(w));
	}

	[Fact]
	public void lists_place_items_in_rows_and_columns_grow_their_contents_and_tell_when_scrolled_near_the_end()
	{
		var list = build_list("list", "on_open", "name_text");
		// Setting num_x to 2 lays the items out two to a row.
		list.num_x = 2;
		for(int i = 0; i < 20; i++) { list.add_child(i); }
		var contents = list.transform.FindChild("Contents");
		// With two columns, item 3 falls in row 3/2 = 1 and column 3%2 = 1, so it sits one
		// 600-wide column across and one 46-high row down; ten rows give the contents a height of
		// 460.
		Assert.Equal(new Vector3(600, -46, 0), rows(list)[3].transform.localPosition);
		// Each row's on_open child carries the value that was passed to add_child, here the int 7.
		Assert.Equal(7, rows(list)[7].transform.FindChild("on_open").gameObject.GetInstance<int>());
		Assert.Equal(new Vector2(600, 460), ((RectTransform)contents).sizeDelta);
		run_frames(1);
		Assert.False(list.is_all_displayed());
		// Moving the contents up by 115 brings the end into view, so is_all_displayed turns true.
		contents.localPosition = new Vector3(0, 115, 0);
		run_frames(1);
		Assert.True(list.is_all_displayed());
		// After clear_children, a new item is placed at the origin again, so placement restarts
		// from zero.
		list.clear_children();
		list.add_child("a");
		run_frames(1);
		Assert.Equal(Vector3.zero, rows(list).Single().transform.localPosition);

		// Once its contents and item prefab are set, ImageList replaces the existing child "old"
		// with ten cells named on_image_list_item.
		var images = build<ImageList>("images");
		images.contents = build("grid");
		build("old", images.contents);
		images.item_prefab = UnityHost.create_asset("cell");
		run_frames(2);
		var cells = images.contents.transform.Cast<Transform>().ToList();
		Assert.Equal(10, cells.Count(t => t.name == "on_image_list_item"));
		Assert.Equal(10, cells.Count);
		// Cells of 120 in a 600-wide grid give five columns, so cell 7 sits in row 1 and column 2
		// at (240, -120); two rows make the grid 240 high.
		Assert.Equal(new Vector3(240, -120, 0), cells[7].localPosition);
		Assert.Equal(new Vector2(600, 240), ((RectTransform)images.contents.transform).sizeDelta);
	}

	[Fact]
	public void theme_applies_the_colour_text_colour_and_font_held_under_its_key_else_white_black_and_arial()
	{
		// The card key has a stored colour (blue), text colour (red) and font (Serif); the other
		// key has no entries and falls back to white images, black text and Arial.
		Color red = new Color(1, 0, 0), blue = new Color(0, 0, 1);
		Core.get_instance().colors["card"] = blue;
		Core.get_instance().text_colors["card"] = red;
		Core.get_instance().fonts["card"] = new Font("Serif");
		var texts = new List<Text>();
		foreach(string key in new[] { "card", "other" }) {
			var go = build(key);
			// The images start out red, so the white fallback shows a real change.
			go.AddComponent<RawImage>().color = red;
			go.AddComponent<Image>().color = red;
			texts.Add(go.AddComponent<Text>());
			go.AddComponent<ApplyTheme>().key = key;
		}
		run_frames(1);
		Assert.Equal(new[] { blue, blue, red, Color.white, Color.white, Color.black },
			new[] { "card", "other" }.SelectMany(k => new[] { GameObject.Find(k).GetComponent<RawImage>().color, GameObject.Find(k).GetComponent<Image>().color, GameObject.Find(k).GetComponent<Text>().color }));
		Assert.Equal(new[] { "Serif", "Arial" }, texts.Select(t => t.font.name));
	}

	[Fact]
	public void loaders_show_images_from_addresses_cache_them_follow_a_new_address_and_load_the_icon_before_the_image()
	{
		// The icon is 16 wide and the image 64, so the texture width tells which one is on screen;
		// the callback fires once per texture, icon first.
		string big = url("big.png"), icon = url("icon.png", 16, 16);
		var screen = build<Renderer>("screen");
		int calls = 0;
		screen.gameObject.load_from_url(big, icon, () => calls++);
		run_until(() => calls == 1);
		Assert.Equal(16, screen.material.mainTexture.width);
		run_until(() => calls == 2);
		Assert.Equal(64, screen.material.mainTexture.width);
		run_frames(1);
		// Once both textures are shown, the TextureLoadFromUrl component has removed itself within
		// a frame.
		Assert.Empty(screen.GetComponents<TextureLoadFromUrl>());

		var raw = build<RawImage>("raw");
		// Loading the same address twice keeps a single loader component.
		raw.load_from_url(big);
		raw.load_from_url(big);
		Assert.Single(raw.GetComponents<RawImageLoadFromUrl>());
		run_until(() => raw.texture != null);
		// A new address on the same image replaces the texture that is already shown.
		raw.load_from_url(icon);
		run_until(() => raw.texture.width == 16);
		// The source file is deleted before the next load, so the 64-wide texture must come from
		// the cache kept by the first load.
		File.Delete(new Uri(big).LocalPath);
		var again = build<RawImage>("again");
		again.load_from_url(big);
		run_frames(2);
		Assert.Equal(64, again.texture.width);
	}

	[Fact]
	public async Task action_from_url_gives_the_finished_www_or_null_after_its_timeout_and_http_task_reads_and_copies()
	{
		// A long body that ends in a two-byte UTF-8 character checks that readers gather the whole
		// response and decode it correctly.
		string body = new string('x', 9000) + "é";
		// using var disposes the listener when the test ends.
		using var server = serve(body);
		string address = server.Prefixes.First();
		var got = new List<WWW>();
		ActionFromUrl.run(url("a.png"), w => got.Add(w));
		run_until(() => got.Count == 1);
		Assert.Equal(64, got[0].texture.width);
		ActionFromUrl.run(address + "missing", w => got.Add(w));
		run_until(() => got.Count == 2);
		Assert.NotNull(got[1].error);
		ActionFromUrl.run(address + "slow", w => got.Add(w));
		// The timeout is cut to 100 after run has created its ActionFromUrl object, so the /slow
		// request gives up quickly.
		GameObject.Find("ActionFromUrl").GetComponent<ActionFromUrl>().timeout = 100;
		run_until(() => got.Count == 3);
		run_frames(2);
		// On timeout the callback receives null, and two frames later the helper's GameObject is
		// gone.
		Assert.Null(got.Skip(2).Single());
		Assert.Null(GameObject.Find("ActionFromUrl"));

		Assert.Equal(body, await HttpTask.get_async(address + "a"));
		string file = Path.Combine(data_path, "copy.txt");
		// The file is first filled with twice the body, so the check shows that download_async
		// overwrites rather than appends, and that it returns the path it wrote.
		File.WriteAllText(file, body + body);
		Assert.Equal(file, await HttpTask.download_async(address + "a", file));
		Assert.Equal(body, File.ReadAllText(file));
		// A 404 makes get_async throw, whereas ActionFromUrl hands back a WWW with its error set.
		await Assert.ThrowsAnyAsync<Exception>(() => HttpTask.get_async(address + "missing"));
	}

	[Fact]
	public void movie_plays_its_path_scaled_to_the_screen_and_is_removed_after_its_timeout()
	{
		// With a 1000 by 500 screen, ratio correction scales x by 1000/500 = 2, giving (2, 1, 1);
		// kept turns correction off and stays at scale one.
		UnityHost.screen_width = 1000;
		UnityHost.screen_height = 500;
		var movie = build<EasyMovieTexturePlayAndRemove>("movie");
		movie.path = "intro.mp4";
		// movie's object is removed after its timeout of 200, while kept, with a timeout of 0,
		// stays in place.
		movie.timeout = 200;
		var kept = build<EasyMovieTexturePlayAndRemove>("kept");
		kept.timeout = 0;
		kept.correct_ratio = false;
		run_frames(1);
		var player = movie.GetComponent<MediaPlayerCtrl>();
		Assert.Equal("intro.mp4", player.m_strFileName);
		Assert.Equal(MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
		Assert.Equal(new Vector3(2, 1, 1), movie.transform.localScale);
		Assert.Equal(Vector3.one, kept.transform.localScale);
		run_until(() => GameObject.Find("movie") == null);
		Assert.NotNull(GameObject.Find("kept"));
	}

	[Fact]
	public void each_subtractor_constructor_makes_a_native_object_and_dispose_deletes_it_once()
	{
		// Each of the three constructors adds one native object.
		int live = opencvforunity_live_count();
		var all = new[] { new BackgroundSubtractorMOG2(), new BackgroundSubtractorMOG2(200, 8f, false), new BackgroundSubtractorMOG2(100, 4f) };
		Assert.Equal(live + 3, opencvforunity_live_count());
		foreach(var s in all) {
			// The second Dispose leaves the count unchanged, so each native object is deleted only
			// once.
			s.Dispose();
			s.Dispose();
		}
		Assert.Equal(live, opencvforunity_live_count());
		// With IsEnabledDispose false, Dispose leaves the native object alive, so the count stays
		// one higher.
		var kept = new BackgroundSubtractorMOG2() { IsEnabledDispose = false };
		kept.Dispose();
		Assert.Equal(live + 1, opencvforunity_live_count());
	}
}
