using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Lists the files of the given extensions and the subfolders of one folder, each sorted by name.
/// The folder listed last is current, and the storable remembers it for the next visit.
/// </summary>
public class file_finder {

	public static string current_path = string.Empty;
	public List<string> files = new List<string>();
	public List<string> directories = new List<string>();
	private string[] extensions;

	/// <summary>
	/// extensions: comma separated, without dots, e.g. "png,jpg,jpeg"; matched ignoring case.
	/// </summary>
	public file_finder (string extensions) {
		this.extensions = extensions.ToLower ().Split (',');
		find (current_path);
	}

	/// <summary>
	/// A folder that does not exist lists nothing.
	/// </summary>
	public void find (string path) {
		current_path = path;
		Core.get_instance ().storable.current_finder_path = path;
		files.Clear ();
		directories.Clear ();
		if ( !Directory.Exists (path) ) return;

		files.AddRange (Directory.GetFiles (path)
			.Where (f => extensions.Contains (Path.GetExtension (f).TrimStart ('.').ToLower ()))
			.OrderBy (f => f, StringComparer.OrdinalIgnoreCase));
		directories.AddRange (Directory.GetDirectories (path)
			.OrderBy (d => d, StringComparer.OrdinalIgnoreCase));
	}
}
