// Stand-in for the Facebook SDK (the sign-in service): no network; signing in succeeds for the
// one local user (local_user_id, local_user_name), and the Graph API answers /me and the
// profile picture address (a blank placeholder picture on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Facebook {
	public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult {
	public FBResult(string text, string error) { Text = text; Error = error; }

	public string Error { get; private set; }
	public string Text { get; private set; }
}

public static class FB {
	// Host hooks: who the local user is.
	public static string local_user_id = "1000";
	public static string local_user_name = "Local User";

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }
	public static string AccessToken { get; private set; }
	public static DateTime AccessTokenExpiresAt { get; private set; }

	public static void Init(Action on_init) {
		IsInitialized = true;
		if (on_init != null) on_init();
	}

	public static void Login(string scope, Action<FBResult> callback) {
		FBResult result;
		if (!IsInitialized) result = new FBResult(null, "FB.Init() has not been called.");
		else {
			IsLoggedIn = true;
			UserId = local_user_id;
			AccessToken = "local-access-token-" + local_user_id;
			AccessTokenExpiresAt = DateTime.UtcNow.AddDays(60);
			result = new FBResult(json(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } }), null);
		}
		if (callback != null) callback(result);
	}

	// "/me" or "/<id>" gives {"id","name"}; "/me/picture?redirect=false" (or "/<id>/picture...")
	// gives {"data":{"url"}}; anything else is an error.
	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback) {
		string path = (query ?? "").Split('?')[0].Trim('/');
		string[] parts = path.Split('/');
		string id = parts[0] == "me" ? UserId : parts[0];
		FBResult result;
		if (!IsLoggedIn) result = new FBResult(null, "An active access token must be used to query information about the current user.");
		else if (method != Facebook.HttpMethod.GET) result = new FBResult(null, "Only GET requests are supported.");
		else if (parts.Length == 1 && id == local_user_id)
			result = new FBResult(json(new Dictionary<string, object> { { "id", local_user_id }, { "name", local_user_name } }), null);
		else if (parts.Length == 2 && parts[1] == "picture" && id != "")
			result = new FBResult(json(new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", new Uri(placeholder_picture()).AbsoluteUri }, { "is_silhouette", true } } } }), null);
		else result = new FBResult(null, "Unsupported get request: " + query);
		if (callback != null) callback(result);
	}

	static string json(object value) { return JsonSerializer.Serialize(value); }

	// A blank 50x50 picture, written once.
	static string placeholder_picture() {
		string path = Path.Combine(Path.GetTempPath(), "facebook_stand_in", "picture.png");
		lock (typeof(FB)) {
			if (!File.Exists(path)) {
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				string tmp = path + "." + Guid.NewGuid().ToString("N");
				using (var image = new Image<Rgba32>(50, 50, new Rgba32(200, 200, 200, 255))) image.SaveAsPng(tmp);
				File.Move(tmp, path, true);
			}
		}
		return path;
	}
}
