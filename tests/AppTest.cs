using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: resets the app's state (statics, engine, Parse store), gives the test its own data
/// folder, and builds the objects a scene holds beside its controller.
/// </summary>
public abstract class AppTest : IDisposable
{
	protected readonly string data_path;

	protected AppTest()
	{
		UnityHost.reset();
		reset_statics();
		ParseStore.clear();
		data_path = Path.Combine(Path.GetTempPath(), "touristic_tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data_path);
		UnityHost.set_persistent_data_path(data_path);
		ParseStore.files_folder = Path.Combine(data_path, "parse_files");
		Rollbar.endpoint = "http://127.0.0.1:9/";
	}

	public void Dispose()
	{
		UnityHost.reset();
	}

	static Dictionary<FieldInfo, object> initial_statics;

	/// <summary>
	/// Every static field of the app and the stand-ins (but the engine's) back to its value when the first
	/// test began; collections are copied, so what a test adds to them is gone.
	/// </summary>
	static void reset_statics()
	{
		if(initial_statics == null) {
			initial_statics = new Dictionary<FieldInfo, object>();
			foreach(Type type in typeof(touristic_base).Assembly.GetTypes().Concat(typeof(ParseObject).Assembly.GetTypes())) {
				if(type.IsGenericTypeDefinition || type.Namespace != null && type.Namespace.StartsWith("UnityEngine")) {
					continue;
				}
				foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(!field.IsLiteral && !field.IsInitOnly) {
						initial_statics[field] = copy(field.GetValue(null));
					}
				}
			}
		}
		foreach(var pair in initial_statics) {
			pair.Key.SetValue(null, copy(pair.Value));
		}
	}

	static object copy(object value)
	{
		return value is ICollection && !(value is Array) ? Activator.CreateInstance(value.GetType(), value) : value;
	}

	/// <summary>
	/// Runs frames until done holds, failing after the timeout.
	/// </summary>
	protected static void run_until(Func<bool> done, int timeout_ms = 10000)
	{
		var start = DateTime.UtcNow;
		while(!done()) {
			Assert.True((DateTime.UtcNow - start).TotalMilliseconds < timeout_ms, "timed out");
			UnityHost.run_frame();
			Thread.Sleep(5);
		}
	}

	protected static void run_frames(int count)
	{
		for(int i = 0; i < count; i++) {
			UnityHost.run_frame();
			Thread.Sleep(5);
		}
	}

	/// <summary>
	/// Loads the level and runs frames until its controller has started.
	/// </summary>
	protected static void load(string level)
	{
		Application.LoadLevel(level);
		run_frames(2);
	}

	protected static void wait_level(string level, int timeout_ms = 10000)
	{
		run_until(() => Application.loadedLevelName == level, timeout_ms);
		run_frames(2);
	}

	/// <summary>
	/// A tap on a button: the event its UIEventListener fires, with the button (or the given row child).
	/// </summary>
	protected static void tap(string name, object data = null)
	{
		EventManager.get_instance().execute(name, data ?? GameObject.Find(name));
	}

	protected static GameObject build(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if(parent != null) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	protected static T build<T>(string name, GameObject parent = null) where T : Component
	{
		return build(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// A uGUIListGeneric with its "Contents" and an item prefab whose children carry the given names.
	/// </summary>
	protected static uGUIListGeneric build_list(string name, params string[] item_children)
	{
		var list = build<uGUIListGeneric>(name);
		build<RectTransform>("Contents", list.gameObject);
		var item = UnityHost.create_asset("item");
		foreach(string child in item_children) {
			var kid = UnityHost.create_asset(child);
			kid.transform.parent = item.transform;
			if(child.EndsWith("_text")) { kid.AddComponent<Text>(); }
			if(child.EndsWith("_rawimage")) { kid.AddComponent<RawImage>(); }
			if(child.EndsWith("toggle")) { kid.AddComponent<Toggle>(); }
		}
		list.item_prefab = item;
		return list;
	}

	/// <summary>
	/// The list's rows, in order.
	/// </summary>
	protected static System.Collections.Generic.List<GameObject> rows(uGUIListGeneric list)
	{
		var result = new System.Collections.Generic.List<GameObject>();
		foreach(Transform kid in list.transform.FindChild("Contents")) {
			if(kid.gameObject != null) {
				result.Add(kid.gameObject);
			}
		}
		return result;
	}

	protected static GameObject child(GameObject row, string name)
	{
		return row.transform.FindChild(name).gameObject;
	}

	protected static string text(GameObject row, string name)
	{
		return child(row, name).GetComponent<Text>().text;
	}

	/// <summary>
	/// A widget whose UIEventListener fires its events.
	/// </summary>
	protected static T widget<T>(string name) where T : Component
	{
		var go = build(name);
		go.AddComponent<UIEventListener>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Signs the local user in, as parse_init does.
	/// </summary>
	protected static void sign_in()
	{
		ParseUtils.get_instance().init();
		bool done = false;
		ParseUtils.get_instance().login_with_facebook(() => {
			ParseUtils.get_instance().update_user_by_integrated_user(() => { done = true; }, e => { });
		}, e => { });
		run_until(() => done);
	}

	protected static void save(ParseModel model)
	{
		model.SaveAsync().Wait();
	}

	/// <summary>
	/// A png image of the given size in the test's folder.
	/// </summary>
	protected string image(string name, int width = 64, int height = 32)
	{
		string path = Path.Combine(data_path, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using(var img = new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(width, height)) {
			SixLabors.ImageSharp.ImageExtensions.SaveAsPng(img, path);
		}
		return path;
	}
}
