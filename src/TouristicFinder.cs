using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One row of the finder: a file, a folder, or ".." for the parent folder. The picked file paths
/// live in active_pathes until an upload scene takes them.
/// </summary>
public class TouristicFinder {

	public string path = string.Empty;
	public bool is_directory = false;
	public string name_text = string.Empty;
	public static List<TouristicFinder> instances = new List<TouristicFinder>();
	public static List<string> active_pathes = new List<string>();

	public TouristicFinder (string path, bool is_directory, string name_text) {
		this.path = path;
		this.is_directory = is_directory;
		this.name_text = name_text;
	}

	/// <summary>
	/// A finder scene starts with no rows and no picks; picks then survive every new listing.
	/// </summary>
	public static void init () {
		instances.Clear ();
		active_pathes.Clear ();
	}

	/// <summary>
	/// The parent folder of path; the root is its own parent.
	/// </summary>
	public static void add_up (string path) {
		string parent = Path.GetDirectoryName (Path.TrimEndingDirectorySeparator (path));
		instances.Add (new TouristicFinder (string.IsNullOrEmpty (parent) ? path : parent, true, ".."));
	}

	public static void add_file (string path) {
		instances.Add (new TouristicFinder (path, false, Path.GetFileName (path)));
	}

	public static void add_directory (string path) {
		instances.Add (new TouristicFinder (path, true, Path.GetFileName (Path.TrimEndingDirectorySeparator (path))));
	}

	public static bool is_active (string path) {
		return active_pathes.Contains (path);
	}

	public static void add_active (string path) {
		if ( !active_pathes.Contains (path) ) active_pathes.Add (path);
	}

	public static void remove_active (string path) {
		active_pathes.Remove (path);
	}
}
