using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host's part of the app: loads the first scene, touristic_begin, in the stand-in engine and runs
/// frames until the app quits or input ends. Each line read from standard input is a tap on the button
/// of that name; the line "escape" presses the back key.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string data_path = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "touristic");
		Directory.CreateDirectory(data_path);
		UnityHost.set_persistent_data_path(data_path);
		// Error reports and feedback go to this machine unless a Rollbar address is given.
		Rollbar.endpoint = Environment.GetEnvironmentVariable("ROLLBAR_ENDPOINT") ?? "http://localhost:8123/api/1/item/";

		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while((line = Console.ReadLine()) != null) {
				lines.Add(line.Trim());
			}
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Application.LoadLevel("touristic_begin");
		// A tap waits until the scene has had half a second to start; after the last line the app runs
		// two more seconds so that its work in flight finishes.
		var since_last = Stopwatch.StartNew();
		string level = null;
		while(!UnityHost.quit_requested) {
			if(level != Application.loadedLevelName) {
				level = Application.loadedLevelName;
				Console.WriteLine("[level] " + level);
			}
			UnityHost.run_frame();
			Thread.Sleep(10);
			if(since_last.ElapsedMilliseconds < 500) {
				continue;
			}
			string tap;
			if(lines.TryTake(out tap)) {
				since_last.Restart();
				if(tap == "escape") {
					UnityHost.press_back();
				} else if(tap != string.Empty) {
					EventManager.get_instance().execute(tap, GameObject.Find(tap));
				}
			} else if(lines.IsCompleted && since_last.ElapsedMilliseconds > 2000) {
				break;
			}
		}
	}
}
