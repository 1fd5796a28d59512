/*
 * Exercises the VR viewer and editor: the scene editor's name and root buttons, links and hotspots
 * placed where the head looks, preview navigation, screen models per player mode, head reset, gaze
 * buttons, Cardboard setup and the mapping between image pixels and gaze angles. tour saves a
 * signed-in user's app and two cached panoramas, and vr loads a level, builds the named objects
 * the scene looks up and hands it the head. Positions are pixels on a 4096 by 4096 image, and near
 * allows one pixel either way.
 */
using System;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests : AppTest
{
	/// <summary>
	/// Set by vr. head's rotation is the gaze that the editor turns into a pixel.
	/// </summary>
	GameObject root, head;
	uGUIListGeneric link_list;
	InputField input, name_input;
	TouristicApp app;

	TouristicPanorama pano(string name, TouristicApp owner = null)
	{
		// Attaches to the test's app unless another owner is given. The URL is built from the
		// name.
		var p = new TouristicPanorama((owner ?? app).parse_object, name, "http://host/" + name + ".png", null, null);
		save(p);
		TouristicPanorama.instances.Add(p);
		// An image is written under the cache file's name so the viewer finds the panorama already
		// cached.
		image(Path.GetFileName(p.local_cache_file_path()));
		return p;
	}

	// a signed-in user's tour of the panoramas "a" (active) and "b"
	TouristicPanorama[] tour()
	{
		sign_in();
		app = new TouristicApp { name = "Tour" };
		// app is saved before pano runs, because each panorama attaches to its parse_object.
		save(app);
		TouristicApp.active = app;
		var a = pano("a");
		TouristicPanorama.active = a;
		return new[] { a, pano("b") };
	}

	// loads the scene with the objects the viewer (and the editor) holds
	void vr(string level)
	{
		Application.LoadLevel(level);
		root = build("root");
		head = build("Head");
		build<Text>("overlay_text");
		build("hud_loading");
		// Only the edit level gets the panels, the link list and the inputs. The preview runs
		// without them.
		if(level == "touristic_scene_edit_vr") {
			build("right_panel");
			build("left_panel");
			link_list = build_list("link_list", "on_link_add", "name_text");
			build("link_panel");
			input = build<InputField>("on_hotspot_input", build("hotspot_panel"));
			name_input = build<InputField>("on_panorama_input", build("panorama_panel"));
			build<Text>("panorama_name_text");
			build<CardboardTouchLook>("touch");
		}
		run_frames(2);
		// The head is set after two frames, once the scene has made touristic_scene_vr.active, and
		// one more frame lets it read the head.
		touristic_scene_vr.active.cardboard_head = head;
		run_frames(1);
	}

	/// <summary>
	/// Returns null when no row exists. SingleOrDefault throws if there is more than one.
	/// </summary>
	static ParseObject stored(string type) { return ParseObject.GetQuery(type).FindAsync().Result.SingleOrDefault(); }

	/// <summary>
	/// Used to wait until a rename has been saved to Parse.
	/// </summary>
	static bool named(string name) { return ParseObject.GetQuery("TouristicPanorama").FindAsync().Result.Any(o => (string)o["name"] == name); }

	static T held<T>(string name) { return GameObject.Find(name).GetInstance<T>(); }

	static void near(float expected, float actual) { Assert.InRange(actual, expected - 1, expected + 1); }

	/// <summary>
	/// The touch area's width shows which panels are open: 1680 by default, 1440 with the link
	/// list, and 1920 by 877.5 while the hotspot input is open.
	/// </summary>
	static Rect touch() { return CardboardTouchLook.active.touch_area; }

	void load_scene_edit()
	{
		Application.LoadLevel("touristic_scene_edit");
		// The name field needs a listener for the tap that submits it.
		build<InputField>("on_scene_name_inputfield").gameObject.AddComponent<UIEventListener>();
		build("on_root_panorama");
		run_frames(2);
	}

	[Fact]
	public void the_scene_editor_saves_the_name_and_hides_the_root_button_once_the_panorama_is_root()
	{
		var p = tour();
		load_scene_edit();
		var field = GameObject.Find("on_scene_name_inputfield");
		// The field starts with the active panorama's name. The edit is saved asynchronously,
		// hence the wait.
		Assert.Equal("a", field.GetComponent<InputField>().text);
		field.GetComponent<InputField>().text = "Lobby";
		tap("on_scene_name_inputfield", field);
		run_until(() => named("Lobby"));

		var button = GameObject.Find("on_root_panorama");
		Assert.True(button.activeSelf);
		// The button hides at once and stays hidden after the stored root becomes a. It shows
		// again for b, which is not root.
		tap("on_root_panorama", button);
		Assert.False(button.activeSelf);
		run_until(() => stored("TouristicApp")["root_panorama"] is ParseObject r && r.Is(p[0]));
		run_frames(2);
		Assert.False(button.activeSelf);

		TouristicPanorama.active = p[1];
		load_scene_edit();
		Assert.True(GameObject.Find("on_root_panorama").activeSelf);

		foreach(var route in new[] { ("on_back", "touristic_app_edit"), ("on_scene_edit_vr", "touristic_scene_edit_vr"),
			("on_scene_play_vr", "touristic_scene_preview_vr"), ("on_scene_vr_back", "touristic_panorama_edit_apply") }) {
			// The editor is reloaded for each route because each tap leaves it.
			load_scene_edit();
			tap(route.Item1);
			Assert.Equal(route.Item2, Application.loadedLevelName);
		}
	}

	[Fact]
	public void the_editor_adds_a_link_to_another_panorama_at_the_gaze_and_opens_closes_deletes_and_navigates_it()
	{
		var p = tour();
		var other = new TouristicApp();
		save(other);
		// A panorama of another app shows that the link list holds just the active app's other
		// panoramas, here b.
		pano("elsewhere", other);
		vr("touristic_scene_edit_vr");
		Assert.True(touristic_scene_vr.edit_mode);

		tap("on_scene_link_add_mode");
		Assert.Equal(1440, touch().width);
		Assert.Equal(new[] { p[1] }, rows(link_list).Select(r => r.GetInstance<TouristicPanorama>()));
		// Pitch -30 and yaw 45 give pixel (512, 1365): 45/360 of 4096 is 512, and (90 - 30)/180 of
		// 4096 is 1365.3.
		head.transform.rotation = Quaternion.Euler(-30, 45, 0);
		tap("on_link_add", rows(link_list)[0].transform.FindChild("on_link_add").gameObject);
		// Picking a target closes the link panel and widens the touch area back to 1680.
		Assert.Null(GameObject.Find("link_panel"));
		Assert.Equal(1680, touch().width);
		run_until(() => stored("TouristicLink") != null);
		var link = stored("TouristicLink");
		near(512, link.Get<float>("x"));
		near(1365, link.Get<float>("y"));
		Assert.True(link.Get<ParseObject>("panorama").Is(p[0]) && link.Get<ParseObject>("to_panorama").Is(p[1]));

		run_frames(1);
		// Pressing the placed link opens its menu with delete and navigate. Close removes the
		// menu, and delete removes the link locally and then from Parse.
		tap("on_link_pressed");
		run_frames(1);
		Assert.NotNull(GameObject.Find("on_link_delete"));
		Assert.NotNull(GameObject.Find("on_link_navigate"));
		tap("on_link_close");
		run_frames(1);
		Assert.Null(GameObject.Find("on_link_close"));
		tap("on_link_pressed");
		run_frames(1);
		tap("on_link_delete");
		run_frames(1);
		Assert.Empty(TouristicLink.instances);
		Assert.Null(GameObject.Find("on_link_pressed"));
		run_until(() => stored("TouristicLink") == null);

		// Given just a pixel and a target, the link starts at the active panorama.
		TouristicLink.add(0, 2048, p[1].parse_object);
		run_frames(1);
		tap("on_link_pressed");
		run_frames(1);
		tap("on_link_navigate");
		Assert.Equal("touristic_scene_edit_vr", Application.loadedLevelName);
		Assert.Same(p[1], TouristicPanorama.active);
		// A link to a panorama that isn't loaded leaves the active panorama unchanged.
		new TouristicLink { to_panorama = ParseObject.CreateWithoutData("TouristicPanorama", "gone") }.navigate();
		Assert.Same(p[1], TouristicPanorama.active);
	}

	[Fact]
	public void the_editor_places_a_hotspot_at_the_gaze_edits_its_body_and_renames_the_panorama()
	{
		var p = tour();
		vr("touristic_scene_edit_vr");
		// Pitch 10 and yaw 200 give (2275, 2275): 200/360 of 4096 is 2275.6, and (90 + 10)/180 of
		// 4096 is 2275.6.
		head.transform.rotation = Quaternion.Euler(10, 200, 0);
		tap("on_hotspot_add");
		var hotspot = TouristicHotspot.active;
		near(2275, hotspot.x);
		near(2275, hotspot.y);
		Assert.True(input.gameObject.activeInHierarchy);
		Assert.Equal(new Rect(0, 0, 1920, 877.5f), touch());
		Assert.Null(GameObject.Find("right_panel"));
		run_until(() => hotspot.created);

		input.text = "Hello";
		// The value-change tap updates the body in memory, and the input tap saves it to Parse.
		tap("on_hotspot_input_value_change", input.gameObject);
		Assert.Equal("Hello", hotspot.body);
		tap("on_hotspot_input", input.gameObject);
		run_until(() => (string)stored("TouristicHotspot")["body"] == "Hello");
		tap("on_hotspot_edit_mode_cancel");
		Assert.False(input.gameObject.activeInHierarchy);
		Assert.NotNull(GameObject.Find("right_panel"));

		run_frames(1);
		tap("on_hotspot_pressed");
		run_frames(1);
		// active is cleared so the select tap is seen to set it from the pressed hotspot.
		TouristicHotspot.active = null;
		tap("on_hotspot_select");
		Assert.Same(hotspot, TouristicHotspot.active);
		Assert.True(input.gameObject.activeInHierarchy);
		tap("on_hotspot_close");
		run_frames(1);
		Assert.Null(GameObject.Find("on_hotspot_close"));
		tap("on_hotspot_pressed");
		run_frames(1);
		tap("on_hotspot_delete");
		run_frames(1);
		Assert.Empty(TouristicHotspot.instances);
		Assert.Null(GameObject.Find("on_hotspot_pressed"));
		Assert.False(input.gameObject.activeInHierarchy);

		// The name text follows each change and the input tap saves the rename. Cancelling removes
		// the input and restores the 1680 width.
		tap("on_panorama_edit");
		var name = name_input;
		Assert.Equal("a", name.text);
		name.text = "Hall";
		tap("on_panorama_input_value_change", name.gameObject);
		Assert.Equal("Hall", GameObject.Find("panorama_name_text").GetComponent<Text>().text);
		tap("on_panorama_input", name.gameObject);
		run_until(() => named("Hall"));
		tap("on_panorama_edit_mode_cancel");
		Assert.Null(GameObject.Find("on_panorama_input"));
		Assert.Equal(1680, touch().width);
	}

	[Fact]
	public void the_preview_opens_a_pressed_link_or_hotspot_and_goes_back_by_whether_the_app_is_published()
	{
		var p = tour();
		TouristicLink.add(0, 2048, p[1].parse_object);
		TouristicHotspot.add(1024, 2048);
		vr("touristic_scene_preview_vr");
		// The preview's hotspot menu offers like but not delete. A pressed link navigates at once,
		// staying in the preview level.
		tap("on_hotspot_pressed");
		run_frames(1);
		Assert.NotNull(GameObject.Find("on_hotspot_like"));
		Assert.Null(GameObject.Find("on_hotspot_delete"));
		tap("on_link_pressed");
		Assert.Equal("touristic_scene_preview_vr", Application.loadedLevelName);
		Assert.Same(p[1], TouristicPanorama.active);

		// Back goes to the preview start when the app is published globally, and otherwise to the
		// publish prompt.
		foreach(var published in new[] { false, true }) {
			app.publish_global = published;
			vr("touristic_scene_preview_vr");
			tap("on_back");
			Assert.Equal(published ? "touristic_app_preview_start" : "touristic_app_publish_prompt", Application.loadedLevelName);
		}
	}

	[Fact]
	public void the_viewer_makes_the_screens_of_each_player_mode_from_its_models()
	{
		// Each tuple names the models of the two eye screens; single-image modes use the same
		// model twice. The clones go on layers 8 and 9.
		foreach(var mode in new[] { (VRUtils.VRType.Single, "screen_single", "screen_single"), (VRUtils.VRType.Single180, "half_sphere", "half_sphere"),
			(VRUtils.VRType.LeftRight, "screen_left", "screen_right"), (VRUtils.VRType.TopBottom, "screen_top", "screen_bottom"),
			(VRUtils.VRType.Spherical, "sphere", "sphere"), (VRUtils.VRType.LeftRight180, "half_sphere_left", "half_sphere_right") }) {
			Core.get_instance().active_player_mode = mode.Item1;
			vr("touristic_scene_preview_vr");
			var screens = root.transform.Cast<Transform>().Where(t => t.GetComponent<Renderer>() != null).ToList();
			Assert.Equal(new[] { mode.Item2 + "(Clone)", mode.Item3 + "(Clone)" }, screens.Select(t => t.name));
			Assert.Equal(new[] { 8, 9 }, screens.Select(t => t.gameObject.layer));
		}
	}

	[Fact]
	public void the_viewer_shows_the_cached_image_and_only_the_active_panoramas_links_and_hotspots()
	{
		var p = tour();
		TouristicLink.add(0, 2048, p[1].parse_object);
		// The second add takes further panorama arguments and isn't placed, so exactly one link
		// button appears and it holds instances[0].
		TouristicLink.add(0, 2048, p[1].parse_object, p[1].parse_object, p[0].parse_object);
		TouristicHotspot.add(1024, 2048);
		Application.LoadLevel("touristic_scene_preview_vr");
		root = build("root");
		build("Head");
		var hud = build("hud_loading");
		run_frames(3);
		// The loading HUD stays up until both screens show the cached image, which is 64 pixels
		// wide.
		Assert.True(hud.activeSelf);
		run_until(() => !hud.activeSelf);
		Assert.Equal(new[] { 64, 64 }, root.transform.Cast<Transform>().Select(t => t.renderer).Where(r => r != null).Select(r => r.material.mainTexture.width));
		Func<string, int> placed = name => root.transform.Cast<Transform>().Count(t => t.name == name && t.gameObject != null);
		Assert.Equal(1, placed("on_link_pressed"));
		Assert.Same(TouristicLink.instances[0], held<TouristicLink>("on_link_pressed"));
		Assert.Equal(1, placed("on_hotspot_pressed"));

		// A hotspot added while the viewer runs is placed within two frames.
		TouristicHotspot.add(2048, 2048);
		run_frames(2);
		Assert.Equal(2, placed("on_hotspot_pressed"));
	}

	[Fact]
	public void a_head_reset_counts_down_five_seconds_then_turns_the_root_to_the_head()
	{
		tour();
		vr("touristic_scene_preview_vr");
		// The root keeps the identity rotation during a five-second countdown and then takes the
		// head's 90-degree yaw. Up to three more seconds are allowed.
		head.transform.rotation = Quaternion.Euler(0, 90, 0);
		int start = Environment.TickCount;
		tap("on_head_reset");
		run_frames(1);
		Assert.StartsWith("Head resets in", GameObject.Find("overlay_text").GetComponent<Text>().text);
		Assert.True(root.transform.rotation == Quaternion.identity);
		run_until(() => root.transform.rotation == head.transform.rotation, 8000);
		Assert.InRange(Environment.TickCount - start, 5000, 8000);
		Assert.Equal("Head angle is updated", Core.get_instance().overlay_text);
	}

	[Fact]
	public void adding_a_link_saves_it_from_the_active_panorama_syncs_the_links_and_removes_itself()
	{
		var p = tour();
		build("Canvas");
		// The add object removes itself once the link is saved from the active panorama a to b,
		// and placeables are marked dirty.
		touristic_link_add_apply.add(p[1], 100, 200);
		run_until(() => GameObject.Find("touristic_link_add_apply") == null);
		var link = TouristicLink.instances.Single();
		Assert.True(link.panorama.Is(p[0]) && link.to_panorama.Is(p[1]) && link.app.Is(app));
		Assert.Equal((100f, 200f), (link.x, link.y));
		Assert.True(TouristicPlaceable.is_dirty());
	}

	[Fact]
	public void a_gaze_button_fires_with_itself_once_looked_at_long_enough_and_hides_its_centre()
	{
		object fired = null;
		EventManager.get_instance().add_callback("on_look", d => fired = d);
		head = build("Head");
		// Radius 500 and uv (0.25, 0.4) give the button's point. The centre marker sits directly
		// opposite it.
		var position = CardboardUtils.uv_to_spherical(500f, 0.25f, 0.4f);
		var button = FocusButtonUtil.create_generic_button(position, 0.5f, 70f, "Textures/filtered/icons/icon_hotspot",
			Vector3.one, "on_look", "Look", 20, null, string.Empty, "instance");
		Assert.Equal("instance", button.GetInstance<string>());
		var centre = FocusButtonUtil.create_focus_button(-position, null, 1f, 70f, "Models/screens/sphere", true, null, null, false);

		// Looking at the opposite point hides the centre and fires nothing in 120 frames. Looking
		// at the button shows the centre, and after the dwell on_look fires with the button
		// itself.
		head.transform.rotation = Quaternion.LookRotation(-position);
		run_frames(2);
		Assert.False(centre.renderer.enabled);
		run_frames(120);
		Assert.Null(fired);

		head.transform.rotation = Quaternion.LookRotation(position);
		run_frames(2);
		Assert.True(centre.renderer.enabled);
		Assert.Null(fired);
		run_until(() => fired != null);
		Assert.Same(button, fired);
	}

	[Fact]
	public void cardboard_sets_tracking_distortion_and_never_sleep_by_mode()
	{
		var viewer = build<cardboard_base>("viewer");
		viewer.cardboard = build<Cardboard>("Cardboard");
		viewer.cardboard_head = build<CardboardHead>("CardboardHead").gameObject;
		viewer.ekf_head = build("ekf");
		viewer.gyro_head = build("gyro");
		var core = Core.get_instance();
		core.dual_view = false;
		run_frames(1);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.False(viewer.cardboard.VRModeEnabled);
		Assert.True(viewer.cardboard.use_distortion_correction);
		var target = viewer.cardboard_head.GetComponent<CardboardHead>();

		// Each tuple holds a tracking mode, the expected gyro and roll-killer flags, and the
		// object the CardboardHead follows: ekf for both Rich modes, gyro for Simple, and none for
		// Nothing.
		foreach(var m in new[] { (VRUtils.VRHeadTrakingMode.RichRollKiller, true, true, viewer.ekf_head), (VRUtils.VRHeadTrakingMode.Simple, true, true, viewer.gyro_head),
			(VRUtils.VRHeadTrakingMode.Rich, true, false, viewer.ekf_head), (VRUtils.VRHeadTrakingMode.Nothing, false, false, null) }) {
			core.headtracking_mode = m.Item1;
			viewer.cardboard_init();
			Assert.Equal((m.Item2, m.Item3), (core.gyro, core.gyro_roll_killer));
			Assert.Same(m.Item4 == null ? null : m.Item4.transform, target.target);
		}
		Assert.False(core.use_sticky_screen);

		// When the host can't correct distortion, init turns it off in both Core and the
		// Cardboard.
		UnityHost.supports_distortion_correction = false;
		viewer.cardboard_init();
		Assert.False(core.use_distortion_correction || viewer.cardboard.use_distortion_correction);
	}

	[Fact]
	public void the_gaze_at_a_placed_point_comes_back_as_its_pixel()
	{
		foreach(var xy in new[] { (512, 1365), (1024, 2048), (2275, 2275), (3500, 300), (3900, 3800) }) {
			// Round trip: pixel to point, to look rotation, to yaw and pitch, then back to a
			// pixel. For example, (512, 1365) is yaw 45 and pitch -30, as in the link test.
			var point = CardboardUtils.uv_to_spherical(500f, xy.Item1 / 4096f, xy.Item2 / 4096f);
			var gaze = Quaternion.LookRotation(point);
			var uv = CardboardUtils.angle_to_uv(gaze.getYawAdjusted(), gaze.getPitchAdjusted()) * 4096f;
			near(xy.Item1, uv.x);
			near(xy.Item2, uv.y);
		}
	}
}
