// Stand-in for the Unity engine (UnityEngine): a small working replacement so the project's scripts run outside Unity.
// UnityHost: what the host (the example, the tests) drives the engine with, and the loaded scene it keeps:
// its objects, the frame loop with the lifecycle messages, coroutines, deferred destroys and level loads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class UnityHost
	{
		// Guards the scene's lists, which worker threads may change (new GameObject, AddComponent).
		internal static readonly object sync = new object();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<KeyValuePair<string, bool>> levels = new List<KeyValuePair<string, bool>>();
		static readonly ConcurrentDictionary<(Type, string), MethodInfo> messages = new ConcurrentDictionary<(Type, string), MethodInfo>();
		static Thread main_thread;
		static volatile bool in_frame;
		static volatile bool back_pressed;
		static bool assemblies_loaded;
		static int frame;
		internal static bool back_down;

		/// <summary>What SystemInfo answers about distortion correction.</summary>
		public static bool supports_distortion_correction = true;
		/// <summary>What Application.internetReachability answers.</summary>
		public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>What Screen answers.</summary>
		public static int screen_width = 1920, screen_height = 1080;
		/// <summary>Set by Application.Quit.</summary>
		public static bool quit_requested { get; private set; }
		/// <summary>Set by Application.OpenURL.</summary>
		public static string last_opened_url { get; internal set; }

		/// <summary>Destroys every object and forgets the scene, input, quit flag, level name, coroutines and settings.</summary>
		public static void reset()
		{
			main_thread = Thread.CurrentThread;
			unload();
			lock(sync) {
				objects.Clear();
				coroutines.Clear();
				doomed.Clear();
				levels.Clear();
			}
			Resources.clear();
			quit_requested = false;
			back_pressed = back_down = false;
			Application.loadedLevelName = string.Empty;
			last_opened_url = null;
			supports_distortion_correction = true;
			reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			screen_width = 1920;
			screen_height = 1080;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		public static void set_persistent_data_path(string path) { Application.persistent_path = path; }

		/// <summary>The back key (Escape) is down during the next frame only.</summary>
		public static void press_back() { back_pressed = true; }

		/// <summary>An object outside the scene, as a prefab is, for the host to build item prefabs from.</summary>
		public static GameObject create_asset(string name) { return new GameObject(name, false); }

		/// <summary>One frame: pending Starts, Update, coroutines, OnGUI, then deferred destroys and level loads.</summary>
		public static void run_frame()
		{
			main_thread = Thread.CurrentThread;
			back_down = back_pressed;
			back_pressed = false;
			frame++;
			in_frame = true;
			try {
				List<MonoBehaviour> behaviours = live_behaviours();
				foreach(MonoBehaviour b in behaviours) {
					if(!b.started && runs(b)) {
						b.started = true;
						if(call(b, "Start") is IEnumerator routine) {
							b.StartCoroutine(routine);
						}
					}
				}
				foreach(MonoBehaviour b in behaviours) {
					if(b.started && runs(b)) {
						call(b, "Update");
					}
				}
				Coroutine[] running;
				lock(sync) {
					running = coroutines.ToArray();
				}
				foreach(Coroutine co in running) {
					if(!co.done && co.frame < frame && ready(co)) {
						step(co);
					}
				}
				lock(sync) {
					coroutines.RemoveAll(co => co.done);
				}
				foreach(MonoBehaviour b in behaviours) {
					if(b.started && runs(b)) {
						call(b, "OnGUI");
					}
				}
				end_of_frame();
			} finally {
				in_frame = false;
				back_down = false;
			}
		}

		static bool runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> live_behaviours()
		{
			var found = new List<MonoBehaviour>();
			foreach(GameObject go in objects_snapshot()) {
				foreach(Component c in go.components_snapshot()) {
					if(c is MonoBehaviour b && !b.destroyed) {
						found.Add(b);
					}
				}
			}
			return found;
		}

		static void end_of_frame()
		{
			while(true) {
				Object[] dead;
				KeyValuePair<string, bool> level;
				lock(sync) {
					dead = doomed.ToArray();
					doomed.Clear();
				}
				if(dead.Length > 0) {
					foreach(Object o in dead) {
						destroy_now(o);
					}
					continue;
				}
				lock(sync) {
					if(levels.Count == 0) {
						return;
					}
					level = levels[0];
					levels.RemoveAt(0);
				}
				load_now(level.Key, level.Value);
			}
		}

		internal static GameObject[] objects_snapshot()
		{
			lock(sync) {
				return objects.ToArray();
			}
		}

		internal static void add_object(GameObject go)
		{
			lock(sync) {
				objects.Add(go);
			}
		}

		// Lifecycle messages are found by name like Unity does: the most derived declaration, private ones included.
		static MethodInfo find_message(Type type, string name)
		{
			for(Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if(m != null) {
					return m;
				}
			}
			return null;
		}

		/// <summary>Calls the message if the behaviour has it; an exception is logged and the frame goes on.</summary>
		static object call(MonoBehaviour b, string name)
		{
			MethodInfo m = messages.GetOrAdd((b.GetType(), name), key => find_message(key.Item1, key.Item2));
			if(m == null) {
				return null;
			}
			try {
				return m.Invoke(b, null);
			} catch(TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch(Exception e) {
				Debug.LogException(e);
			}
			return null;
		}

		internal static void awake(MonoBehaviour b) { call(b, "Awake"); }

		internal static void add_coroutine(Coroutine co)
		{
			lock(sync) {
				coroutines.Add(co);
			}
		}

		// A coroutine stops with its behaviour or when its object is deactivated; it waits for a WWW or another coroutine.
		static bool ready(Coroutine co)
		{
			if(co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
				co.done = true;
				return false;
			}
			object waiting = co.routine.Current;
			if(waiting is WWW www) {
				return www.isDone;
			}
			if(waiting is Coroutine other) {
				return other.done;
			}
			return true;
		}

		internal static void step(Coroutine co)
		{
			try {
				co.done = !co.routine.MoveNext();
				co.frame = frame;
			} catch(Exception e) {
				co.done = true;
				Debug.LogException(e);
			}
		}

		internal static void queue_destroy(Object o)
		{
			lock(sync) {
				doomed.Add(o);
			}
		}

		static void destroy_now(Object o)
		{
			if(o.destroyed || o is Transform) {
				return;
			}
			if(o is GameObject go) {
				destroy_object(go);
			} else if(o is Component c) {
				if(c is MonoBehaviour b && c.gameObject.in_scene) {
					call(b, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.detach(c);
			} else {
				o.destroyed = true;
			}
		}

		static void destroy_object(GameObject go)
		{
			if(go.destroyed) {
				return;
			}
			foreach(Transform child in go.transform) {
				destroy_object(child.gameObject);
			}
			Component[] components = go.components_snapshot();
			foreach(Component c in components) {
				if(c is MonoBehaviour b && go.in_scene) {
					call(b, "OnDestroy");
				}
			}
			foreach(Component c in components) {
				c.destroyed = true;
			}
			go.destroyed = true;
			go.transform.detach_from_parent();
			lock(sync) {
				objects.RemoveAll(x => ReferenceEquals(x, go));
			}
		}

		static void unload()
		{
			foreach(GameObject go in objects_snapshot()) {
				destroy_object(go);
			}
		}

		/// <summary>During a frame, or from another thread, the load waits for the end of the frame.</summary>
		internal static void load_level(string name, bool additive)
		{
			lock(sync) {
				if(in_frame || (main_thread != null && main_thread != Thread.CurrentThread)) {
					levels.Add(new KeyValuePair<string, bool>(name, additive));
					return;
				}
			}
			main_thread = Thread.CurrentThread;
			load_now(name, additive);
		}

		// A scene is its controller: a GameObject of the scene's name holding the MonoBehaviour class of that name.
		static void load_now(string name, bool additive)
		{
			if(!additive) {
				unload();
				Application.loadedLevelName = name;
			}
			Type controller = find_controller(name);
			var go = new GameObject(name);
			if(controller != null) {
				go.AddComponent(controller);
			}
		}

		static Type find_controller(string name)
		{
			while(true) {
				foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
					Type t = assembly.GetType(name, false);
					if(t != null && t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract) {
						return t;
					}
				}
				if(assemblies_loaded) {
					return null;
				}
				// The project's assembly may not be loaded yet: load the program's assemblies once and look again.
				assemblies_loaded = true;
				foreach(string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll")) {
					try {
						Assembly.Load(AssemblyName.GetAssemblyName(file));
					} catch(Exception) {
					}
				}
			}
		}

		internal static void quit()
		{
			foreach(MonoBehaviour b in live_behaviours()) {
				call(b, "OnApplicationQuit");
			}
			quit_requested = true;
		}
	}
}
