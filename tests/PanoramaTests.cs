/*
 * Drives the panorama flow scene by scene: choosing a source, browsing folders in the finder,
 * uploading picked images as linked panoramas, adding and editing panoramas and information
 * images, and resizing images. Each test signs in, sets the static actives or picks, and loads a
 * level. It then builds the list widgets the scene fills and taps handlers by name. Finally it
 * checks the loaded level, the static instance lists and the stored Parse rows.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanoramaTests : AppTest
{
	/// <summary>
	/// Each direct child of the row prefab gets a UIEventListener before any frames run, so the
	/// rows the scene makes from it carry one. The row buttons and toggles are tapped through these
	/// listeners below.
	/// </summary>
	static uGUIListGeneric build_finder_list()
	{
		var list = build_list("finder_list", "name_text", "on_finder_item_do", "on_finder_item_toggle");
		foreach(Transform kid in list.item_prefab.transform) { kid.gameObject.AddComponent<UIEventListener>(); }
		return list;
	}

	/// <summary>
	/// The saved app becomes TouristicApp.active, which the apply and edit scenes attach their
	/// panoramas and links to.
	/// </summary>
	void sign_in_with_app()
	{
		sign_in();
		TouristicApp.active = new TouristicApp { name = "tour" };
		save(TouristicApp.active);
	}

	[Fact]
	public void the_chooser_opens_both_finders_and_goes_back_to_the_feed_until_the_app_is_saved()
	{
		sign_in();
		// The app starts unsaved, so the back tap lands on the feed. After the save below, the
		// same tap lands on the app editor.
		TouristicApp.active = new TouristicApp();
		foreach(var (tap_name, level) in new[] { ("on_panorama_finder", "touristic_panorama_finder"), ("on_panorama_finder_native", "touristic_panorama_finder_native"), ("on_back", "touristic_feed") }) {
			// The chooser is reloaded for each tap because each tap leaves it.
			load("touristic_panorama_select_chooser");
			tap(tap_name);
			Assert.Equal(level, Application.loadedLevelName);
		}
		save(TouristicApp.active);
		load("touristic_panorama_select_chooser");
		tap("on_back");
		Assert.Equal("touristic_app_edit", Application.loadedLevelName);
	}

	[Fact]
	public void the_finder_lists_images_then_folders_enters_folders_keeps_picks_and_reopens_where_it_uploaded()
	{
		// image returns the written file's path, so the folder comes from it. The text file shows
		// that files that aren't images stay out of the listing.
		string folder = Path.GetDirectoryName(image("photos/b.png"));
		image("photos/a.JPG");
		image("photos/c.jpeg");
		File.WriteAllText(Path.Combine(folder, "notes.txt"), "x");
		string inner = image("photos/sub/d.png");
		// The stored path names a folder that doesn't exist, so the finder shows just "..".
		// Tapping it opens the parent, photos.
		Core.get_instance().storable.current_finder_path = Path.Combine(folder, "gone");
		Application.LoadLevel("touristic_panorama_finder");
		var list = build_finder_list();
		run_frames(3);
		var all = rows(list);
		Assert.Equal("..", text(Assert.Single(all), "name_text"));
		tap("on_finder_item_do", child(all[0], "on_finder_item_do"));
		run_frames(3);
		all = rows(list);
		// Files come first in name order, with the upper-case extension still listed, and the
		// subfolder comes last. Row 1, a file, shows the toggle and not the enter button, and row
		// 4, a folder, shows the reverse.
		Assert.Equal(new[] { "..", "a.JPG", "b.png", "c.jpeg", "sub" }, all.Select(r => text(r, "name_text")));
		Assert.False(child(all[1], "on_finder_item_do").activeSelf);
		Assert.True(child(all[1], "on_finder_item_toggle").activeSelf);
		Assert.True(child(all[4], "on_finder_item_do").activeSelf);
		Assert.False(child(all[4], "on_finder_item_toggle").activeSelf);

		// isOn is set before the tap as a click would set it, because the handler reads the
		// toggle's state to add or remove the pick.
		child(all[1], "on_finder_item_toggle").GetComponent<Toggle>().isOn = true;
		tap("on_finder_item_toggle", child(all[1], "on_finder_item_toggle"));
		tap("on_finder_item_do", child(all[4], "on_finder_item_do"));
		run_frames(3);
		all = rows(list);
		Assert.Equal(new[] { "..", "d.png" }, all.Select(r => text(r, "name_text")));
		// Going back up rebuilds the rows, and a.JPG's toggle comes back on because the pick
		// outlives leaving the folder. Turning it off empties TouristicFinder.active_pathes.
		tap("on_finder_item_do", child(all[0], "on_finder_item_do"));
		run_frames(3);
		var toggle = child(rows(list)[1], "on_finder_item_toggle");
		Assert.True(toggle.GetComponent<Toggle>().isOn);
		toggle.GetComponent<Toggle>().isOn = false;
		tap("on_finder_item_toggle", toggle);
		Assert.Empty(TouristicFinder.active_pathes);

		// Entering sub and uploading moves to the apply level and saves sub, the last folder
		// shown, as the finder path.
		tap("on_finder_item_do", child(rows(list)[4], "on_finder_item_do"));
		tap("on_finder_upload");
		Assert.Equal("touristic_panorama_add_apply", Application.loadedLevelName);
		Assert.Equal(Path.GetDirectoryName(inner), CoreStorable.load().current_finder_path);
	}

	[Fact]
	public void three_picked_images_become_panoramas_linked_in_a_ring_with_the_first_as_root()
	{
		sign_in_with_app();
		foreach(string name in new[] { "a.png", "b.png", "c.png" }) {
			// Each 1600 by 800 image is picked directly, without the finder.
			TouristicFinder.add_active(image("picked/" + name, 1600, 800));
		}
		Application.LoadLevel("touristic_panorama_add_apply");
		var scene = GameObject.Find("touristic_panorama_add_apply").GetComponent<touristic_panorama_add_apply>();
		var messages = new HashSet<string>();
		// The progress message is sampled every frame until the level changes, so the message for
		// the last file is caught even though it shows briefly. The wait allows 30000 ms.
		run_until(() => { messages.Add(scene.progress_message); return Application.loadedLevelName == "touristic_app_made"; }, 30000);
		Assert.Contains("Photos: 3/3 c.png is processing...", messages);

		var panoramas = TouristicPanorama.instances.Where(p => p.app.Is(TouristicApp.active)).OrderBy(p => p.name).ToList();
		Assert.Equal(new[] { "a.png", "b.png", "c.png" }, panoramas.Select(p => p.name));
		Assert.All(panoramas, p => Assert.True(File.Exists(p.local_cache_file_path()) && File.Exists(p.local_thumbnail_file_path()) && p.icon_url != ""));
		// The links form a ring through (i + 1) % 3: a to b, b to c, and c back to a, each at x 0,
		// y 2048.
		for(int i = 0; i < 3; i++) {
			var link = Assert.Single(TouristicLink.instances, l => l.panorama.Is(panoramas[i]));
			Assert.True(link.to_panorama.Is(panoramas[(i + 1) % 3]));
			Assert.Equal((0f, 2048f), (link.x, link.y));
		}
		// The root is checked on the stored app row, not on the cached object.
		var saved = ParseObject.GetQuery("TouristicApp").FirstAsync().Result;
		Assert.True(saved.Get<ParseObject>("root_panorama").Is(panoramas[0]));
	}

	[Fact]
	public void nine_picks_upload_eight_panoramas()
	{
		sign_in_with_app();
		for(int i = 1; i <= 9; i++) {
			TouristicFinder.add_active(image("picked/" + i + ".png"));
		}
		load("touristic_panorama_add_apply");
		wait_level("touristic_app_made", 30000);
		// Nine picks give eight panoramas and eight links, so one pick is not uploaded.
		Assert.Equal(8, TouristicPanorama.instances.Count);
		Assert.Equal(8, TouristicLink.instances.Count);
	}

	[Fact]
	public void the_gallery_picks_are_uploaded_as_panoramas_and_a_cancel_goes_back_to_the_chooser()
	{
		sign_in_with_app();
		// Pointing PhoneGallery.folder at a.png and b.jpg makes the native finder upload both.
		// With null it goes back to the chooser, as a cancel does.
		PhoneGallery.folder = Path.GetDirectoryName(image("gallery/a.png"));
		image("gallery/b.jpg");
		load("touristic_panorama_finder_native");
		wait_level("touristic_app_made");
		Assert.Equal(new[] { "a.png", "b.jpg" }, TouristicPanorama.instances.Select(p => p.name).OrderBy(n => n));
		PhoneGallery.folder = null;
		load("touristic_panorama_finder_native");
		wait_level("touristic_panorama_select_chooser");
	}

	[Fact]
	public void the_panorama_add_and_edit_taps_go_where_their_code_says_and_the_edit_apply_syncs_the_files()
	{
		sign_in_with_app();
		load("touristic_panorama_edit_apply");
		wait_level("touristic_scene_edit");
		var panorama = new TouristicPanorama();
		string url = null;
		// The URL arrives through the callback once the image is uploaded, and the add waits for
		// it.
		panorama.initialize(image("p.png"), u => url = u);
		run_until(() => url != null);
		load("touristic_panorama_add");
		tap("on_panorama_add_confirm");
		wait_level("touristic_app_made");
		Assert.True(TouristicApp.active.root_panorama.Is(panorama));

		// With the cached files and the instance list gone, the edit apply scene rebuilds the
		// panorama from the app's stored rows and writes both files again.
		File.Delete(panorama.local_cache_file_path());
		File.Delete(panorama.local_thumbnail_file_path());
		TouristicPanorama.instances.Clear();
		load("touristic_panorama_edit_apply");
		wait_level("touristic_scene_edit");
		Assert.Equal(url, Assert.Single(TouristicPanorama.instances).url);
		Assert.True(File.Exists(panorama.local_cache_file_path()) && File.Exists(panorama.local_thumbnail_file_path()));

		Application.LoadLevel("touristic_panorama_edit");
		var list = build_list("panorama_list", "on_panorama_select");
		run_frames(2);
		var row = Assert.Single(rows(list));
		var tapped = row.GetInstance<TouristicPanorama>();
		tap("on_panorama_select", child(row, "on_panorama_select"));
		Assert.Equal("touristic_panorama_edit_apply", Application.loadedLevelName);
		wait_level("touristic_scene_edit");
		Assert.True(tapped.parse_object.Is(TouristicPanorama.active));
		load("touristic_panorama_edit");
		tap("on_panorama_add");
		Assert.Equal("touristic_panorama_select_chooser", Application.loadedLevelName);

		// Once the app's stored row is deleted, confirming an add goes to the scene editor instead
		// of the made-app level.
		ParseObject.CreateWithoutData("TouristicApp", TouristicApp.active.parse_object.ObjectId).DeleteAsync().Wait();
		load("touristic_panorama_add");
		tap("on_panorama_add_confirm");
		wait_level("touristic_scene_edit");
	}

	[Fact]
	public void picked_information_images_are_uploaded_cached_listed_and_selectable()
	{
		sign_in_with_app();
		// The finder opens in x.png's folder, so row 1, after "..", is that image.
		Core.get_instance().storable.current_finder_path = Path.GetDirectoryName(image("info/x.png"));
		Application.LoadLevel("touristic_information_edit");
		build_list("information_list", "name_text", "on_information_select");
		run_frames(2);
		tap("on_information_add");
		Assert.Equal("touristic_information_finder", Application.loadedLevelName);
		var finder = build_finder_list();
		run_frames(3);
		var toggle = child(rows(finder)[1], "on_finder_item_toggle");
		toggle.GetComponent<Toggle>().isOn = true;
		tap("on_finder_item_toggle", toggle);
		tap("on_finder_upload");
		run_until(() => Application.loadedLevelName == "touristic_information_edit");
		var list = build_list("information_list", "name_text", "on_information_select");
		run_frames(3);

		var saved = ParseObject.GetQuery("TouristicInformation").FirstAsync().Result;
		Assert.Equal("x.png", saved.Get<string>("name"));
		// The stored url equals the uploaded ParseFile's own URL.
		Assert.Equal(saved.Get<ParseFile>("file").Url.ToString(), saved.Get<string>("url"));
		var row = Assert.Single(rows(list));
		Assert.Equal("x.png", text(row, "name_text"));
		tap("on_information_select", child(row, "on_information_select"));
		Assert.Same(TouristicInformation.instances[0], TouristicInformation.active);
		Assert.True(File.Exists(TouristicInformation.active.local_cache_file_path()));
	}

	[Fact]
	public void resizing_clamps_each_side_on_its_own_and_never_enlarges()
	{
		// Each tuple holds the source size and the expected size under a 200 by 200 limit. 400×300
		// gives 200×200, so the sides are clamped separately and the aspect ratio isn't kept.
		// 300×100 gives 200×100, and 100×50 is left unchanged.
		foreach(var (w, h, ew, eh) in new[] { (400, 300, 200, 200), (300, 100, 200, 100), (100, 50, 100, 50) }) {
			string dest = Path.Combine(data_path, "out" + w + ".png");
			Assert.Equal(dest, OpenCVImageUtils.do_resize(image(w + ".png", w, h), dest, 200, 200));
			var info = SixLabors.ImageSharp.Image.Identify(dest);
			Assert.Equal((ew, eh), (info.Width, info.Height));
		}
	}
}
