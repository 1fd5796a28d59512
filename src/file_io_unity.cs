/*
 * Maps relative paths under Application.persistentDataPath and checks, reads or writes whole text
 * files there through one shared instance.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Text files relative to Application.persistentDataPath.
/// </summary>
public class file_io_unity {

	private static file_io_unity instance = null;

	public static file_io_unity get_instance()
	{
		if(instance == null){
			instance = new file_io_unity();
		}
		return instance;
	}

	public string get_unity_path(string path)
	{
		return Path.Combine(Application.persistentDataPath, path);
	}

	public bool Exists(string path)
	{
		return File.Exists(get_unity_path(path));
	}

	public string ReadText(string path)
	{
		return File.ReadAllText(get_unity_path(path));
	}

	public void WriteText(string path, string text)
	{
		string full_path = get_unity_path(path);
		// Creates any missing parent folders, so a nested path such as "a/b.txt" works on its
		// first write.
		Directory.CreateDirectory(Path.GetDirectoryName(full_path));
		File.WriteAllText(full_path, text);
	}
}
