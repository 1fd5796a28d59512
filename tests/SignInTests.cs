/*
 * Covers start-up and sign-in: Rollbar and conversion set-up on begin, registration and login,
 * default settings at home, the encrypted settings file, the router, the version prompt and
 * feedback. listen points Rollbar.endpoint at a local HTTP server that queues each posted body in
 * received, and next_received waits for the next one. The same server serves files from data_path,
 * which the version check reads.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SignInTests : AppTest
{
	/// <summary>
	/// Filled by the listener's background task and read by the test thread, hence a concurrent
	/// queue.
	/// </summary>
	readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();

	/// <summary>
	/// A listener on this machine that Rollbar posts to: it keeps each body and answers with the file
	/// of the test's folder that the path names, or "{}".
	/// </summary>
	HttpListener listen()
	{
		// Binding to port 0 gets a free port from the OS. The TcpListener is stopped so
		// HttpListener can take that port, and the endpoint is set inside the Add call.
		var tcp = new TcpListener(IPAddress.Loopback, 0);
		tcp.Start();
		int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
		tcp.Stop();
		var http = new HttpListener();
		http.Prefixes.Add(Rollbar.endpoint = "http://127.0.0.1:" + port + "/");
		http.Start();
		// The loop runs on a pool thread until each test's using declaration disposes the
		// listener.
		Task.Run(async () => {
			while(http.IsListening) {
				var c = await http.GetContextAsync();
				received.Enqueue(new StreamReader(c.Request.InputStream).ReadToEnd());
				string file = Path.Combine(data_path, c.Request.Url.AbsolutePath.Trim('/'));
				c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(File.Exists(file) ? File.ReadAllText(file) : "{}"));
				c.Response.Close();
			}
		});
		return http;
	}

	string next_received()
	{
		string body = null;
		// run_until keeps polling until a body has been dequeued.
		run_until(() => received.TryDequeue(out body));
		return body;
	}

	[Fact]
	public void begin_initialises_rollbar_with_the_apps_token_and_environment_and_reports_the_conversion()
	{
		using var http = listen();
		GoogleMobileAds.Api.ConversionTracking.reported.Clear();
		load("touristic_begin");
		// Loading begin reports exactly one conversion, with the configured id, label and value
		// 1.00.
		Assert.Equal("YOUR_CONVERSION_ID YOUR_CONVERSION_LABEL 1.00", Assert.Single(GoogleMobileAds.Api.ConversionTracking.reported));
		Rollbar.get_instance().report_message("hello", "info");
		string body = next_received();
		Assert.Contains("\"access_token\":\"YOUR_ROLLBAR_ACCESS_TOKEN\"", body);
		Assert.Contains("\"environment\":\"production\"", body);
	}

	[Fact]
	public void registration_signs_in_stores_the_auth_type_and_goes_to_the_feed()
	{
		load("touristic_opening");
		tap("on_registration");
		UnityHost.run_frame();
		Assert.Equal("parse_init", Application.loadedLevelName);
		wait_level("touristic_feed");
		var integrated = Core.get_instance().storable.get_user();
		Assert.Equal("Local User", ParseUser.CurrentUser.Get<string>("name"));
		Assert.StartsWith("file://", ParseUser.CurrentUser.Get<string>("icon_url"));
		Assert.Equal(integrated.icon_url, ParseUser.CurrentUser.Get<string>("icon_url"));
		Assert.Equal("facebook", CoreStorable.load().auth_type);
	}

	[Fact]
	public void a_failed_sign_in_goes_back_to_the_opening_or_keeps_the_login_scene()
	{
		// With FB.local_user_id empty, parse_init returns to the opening with an empty auth type.
		// Login stays put with no Parse user after 20 frames.
		FB.local_user_id = string.Empty;
		load("parse_init");
		wait_level("touristic_opening");
		Assert.Equal(string.Empty, CoreStorable.load().auth_type);

		load("touristic_login");
		run_frames(20);
		Assert.Equal("touristic_login", Application.loadedLevelName);
		Assert.Null(ParseUser.CurrentUser);
	}

	[Fact]
	public void login_updates_the_user_and_its_picture_then_goes_home_once()
	{
		Router.get_instance().navigate("touristic_login");
		wait_level("touristic_home");
		Assert.Equal("Local User", ParseUser.CurrentUser.Get<string>("name"));
		Assert.StartsWith("file://", Core.get_instance().storable.get_user().icon_url);
		// Back from home lands on login, so the router pushed home once.
		Router.get_instance().back();
		Assert.Equal("touristic_login", Application.loadedLevelName);
	}

	[Fact]
	public void home_restores_the_default_settings()
	{
		var core = Core.get_instance();
		// Every setting starts away from its default so each assertion shows that home restored
		// it.
		core.fov = 100f;
		core.headtracking_mode = VRUtils.VRHeadTrakingMode.Nothing;
		core.dual_view = core.use_distortion_correction = core.use_sticky_screen = core.gyro = false;
		core.gyro_roll_killer = true;
		load("touristic_home");
		Assert.Equal(60f, core.fov);
		Assert.Equal(VRUtils.VRHeadTrakingMode.Rich, core.headtracking_mode);
		Assert.True(core.dual_view && core.use_distortion_correction && core.use_sticky_screen && core.gyro);
		Assert.False(core.gyro_roll_killer);
	}

	[Fact]
	public void stored_settings_come_back_hidden_and_a_damaged_file_is_replaced_and_reported()
	{
		var storable = CoreStorable.load();
		storable.auth_type = "facebook";
		storable.current_finder_path = "/sdcard/Pictures";
		storable.feed_everyplay_enabled = true;
		storable.get_user().name = "Somebody";
		storable.save();
		var loaded = CoreStorable.load();
		Assert.Equal("facebook", loaded.auth_type);
		Assert.Equal("/sdcard/Pictures", loaded.current_finder_path);
		Assert.True(loaded.feed_everyplay_enabled);
		Assert.Equal("Somebody", loaded.get_user().name);
		string path = Path.Combine(data_path, "Storable.txt");
		// The values read back, yet the raw file contains neither the path nor the name.
		Assert.DoesNotContain("Pictures", File.ReadAllText(path));
		Assert.DoesNotContain("Somebody", File.ReadAllText(path));

		using var http = listen();
		// Dropping the first four characters and appending four spoils the file. Begin then loads
		// defaults (empty auth type, /sdcard/Download), writes them back encrypted and reports an
		// error to Rollbar.
		File.WriteAllText(path, File.ReadAllText(path).Substring(4) + "AAAA");
		load("touristic_begin");
		loaded = Core.get_instance().storable;
		Assert.Equal(string.Empty, loaded.auth_type);
		Assert.Equal("/sdcard/Download", loaded.current_finder_path);
		Assert.Contains("/sdcard/Download", encrypt_manager.get_instance().decrypt(File.ReadAllText(path)));
		string body = next_received();
		Assert.Contains("Loading failed.", body);
		Assert.Contains("\"level\":\"error\"", body);
		Assert.Contains("\"access_token\":\"YOUR_ROLLBAR_ACCESS_TOKEN\"", body);
	}

	[Fact]
	public void router_pushes_and_loads_goes_back_and_runs_special_routes()
	{
		var router = Router.get_instance();
		router.navigate("touristic_opening");
		router.navigate("touristic_home");
		Assert.Equal("touristic_home", Application.loadedLevelName);
		router.back();
		Assert.Equal("touristic_opening", Application.loadedLevelName);

		int runs = 0;
		router.set_special_route("touristic_feedback", () => runs++);
		// A special route runs its action without loading or pushing, so the level stays opening,
		// and a later back still shows opening.
		router.navigate("touristic_feedback");
		Assert.Equal(1, runs);
		Assert.Equal("touristic_opening", Application.loadedLevelName);
		router.back();
		Assert.Equal("touristic_opening", Application.loadedLevelName);
	}

	/// <summary>
	/// Checks the version file against the running number, then starts a scene, which prompts.
	/// </summary>
	static void prompt_after(string url, int current, Action action)
	{
		var previous = ElravexVersion.active;
		ElravexVersion.create(url, current, action);
		// The short sleep lets the check finish before home loads and shows the prompt.
		run_until(() => ElravexVersion.active != previous);
		Thread.Sleep(50);
		load("touristic_home");
	}

	[Fact]
	public void a_newer_major_prompts_the_action_or_the_store_and_others_prompt_nothing()
	{
		using var http = listen();
		File.WriteAllText(Path.Combine(data_path, "version.txt"), "{\"major\":3,\"identifier\":\"com.elravex.touristic\"}");
		// bad.txt is cut short so it can't be parsed.
		File.WriteAllText(Path.Combine(data_path, "bad.txt"), "{\"major\":");
		string url = Rollbar.endpoint + "version.txt";
		int runs = 0;
		// Version 2 against major 3 prompts. With an action, the action runs and no URL opens;
		// without one, the store page for the identifier opens. Version 3 is not older, so nothing
		// runs.
		prompt_after(url, 2, () => runs++);
		Assert.Equal(1, runs);
		Assert.Null(UnityHost.last_opened_url);
		prompt_after(url, 2, null);
		Assert.Equal("market://details?id=com.elravex.touristic", UnityHost.last_opened_url);
		prompt_after(url, 3, () => runs++);
		Assert.Equal(1, runs);

		var previous = ElravexVersion.active;
		received.Clear();
		// With no network nothing is checked. The bad file sends one report and leaves the active
		// check unchanged, and no further body arrives.
		UnityHost.reachability = NetworkReachability.NotReachable;
		ElravexVersion.create(url, 2, () => runs++);
		UnityHost.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		ElravexVersion.create(Rollbar.endpoint + "bad.txt", 2, () => runs++);
		next_received();
		Thread.Sleep(100);
		Assert.True(received.IsEmpty);
		Assert.Same(previous, ElravexVersion.active);
	}

	[Fact]
	public void feedback_sends_the_text_to_rollbar_and_shows_it_a_second_later()
	{
		using var http = listen();
		load("touristic_begin");
		Application.LoadLevel("touristic_feedback");
		var loading = build("loading");
		var button = build("on_feedback_send");
		var typed = build<Text>("feedback_text");
		run_frames(2);
		Assert.False(loading.activeSelf);
		// With empty text the tap does nothing: no loading, the button stays and nothing is
		// posted.
		tap("on_feedback_send");
		run_frames(2);
		Assert.True(button.activeSelf);
		Assert.True(received.IsEmpty);

		typed.text = "Nice tours";
		tap("on_feedback_send");
		var sent = DateTime.UtcNow;
		Assert.True(loading.activeSelf);
		Assert.False(button.activeSelf);
		string body = next_received();
		Assert.Contains("\"body\":\"Nice tours\"", body);
		Assert.Contains("\"level\":\"info\"", body);
		run_until(() => Application.loadedLevelName == "touristic_feedback_completed");
		// The completed level comes at least a second after the send and shows the sent text.
		Assert.True((DateTime.UtcNow - sent).TotalMilliseconds >= 1000);
		var result = build<Text>("feedback_result_text");
		run_frames(2);
		Assert.Equal("Nice tours", result.text);
	}
}
