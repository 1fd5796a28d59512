// Stand-in for the Unity engine (UnityEngine): a small working replacement so the project's scripts run outside Unity.
// The device and the player: Application, Screen, Input, Debug, GUI, SystemInfo; their answers come from UnityHost.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum KeyCode { None = 0, Escape = 27 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		internal static string persistent_path = Path.Combine(Path.GetTempPath(), "unity_persistent_data");

		public static string loadedLevelName { get; internal set; } = string.Empty;

		/// <summary>Unloads the scene and loads the named one (at the end of the frame when called during one).</summary>
		public static void LoadLevel(string name) { UnityHost.load_level(name, false); }

		/// <summary>Loads the named scene beside the loaded one.</summary>
		public static void LoadLevelAdditive(string name) { UnityHost.load_level(name, true); }

		public static void Quit() { UnityHost.quit(); }

		public static NetworkReachability internetReachability { get { return UnityHost.reachability; } }

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistent_path);
				return persistent_path;
			}
		}

		public static void OpenURL(string url) { UnityHost.last_opened_url = url; }
	}

	public static class Screen
	{
		public static int width { get { return UnityHost.screen_width; } }
		public static int height { get { return UnityHost.screen_height; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Input
	{
		/// <summary>True during the frame after the host pressed the key (only the back key, Escape, exists here).</summary>
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && UnityHost.back_down; }
	}

	public static class SystemInfo
	{
		/// <summary>Whether the device can render to textures, which the viewer's distortion correction needs.</summary>
		public static bool supportsRenderTextures { get { return UnityHost.supports_distortion_correction; } }
	}

	public static class GUI
	{
		/// <summary>Nobody clicks an immediate-mode button here.</summary>
		public static bool Button(Rect position, string text) { return false; }
	}

	/// <summary>Each message is written as a line on standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Log(message); }

		public static void LogException(Exception exception)
		{
			string where = exception.StackTrace == null ? string.Empty : " (" + exception.StackTrace.Split('\n')[0].Trim() + ")";
			Console.WriteLine(exception.GetType().Name + ": " + exception.Message.Replace('\n', ' ') + where);
		}
	}
}
