using UnityEngine;
using Parse;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Model backed by an uploaded image and its thumbnail, both kept in a local cache named after the
/// url of the image.
/// </summary>
public class TouristicCached : ParseModel {

	public string url = string.Empty;
	public ParseFile file;
	public string icon_url = string.Empty;
	public ParseFile icon_file;

	private const int thumbnail_width = 256;
	private const int thumbnail_height = 128;
	private const int image_width = 4096;
	private const int image_height = 2048;

	public TouristicCached () {
	}

	public string local_cache_file_path () {
		return Path.Combine (Application.persistentDataPath, url_hash () + url_extension ());
	}

	public string local_thumbnail_file_path () {
		return Path.Combine (Application.persistentDataPath, url_hash () + "_thumbnail" + url_extension ());
	}

	/// <summary>
	/// Makes the thumbnail from the cached image when the image is there and the thumbnail is not.
	/// </summary>
	public void sync_thumbnail () {
		if ( File.Exists (local_cache_file_path ()) && !File.Exists (local_thumbnail_file_path ()) ) {
			OpenCVImageUtils.do_resize (local_cache_file_path (), local_thumbnail_file_path (), thumbnail_width, thumbnail_height);
		}
	}

	public string create_tmp_thumbnail (string local_path) {
		return OpenCVImageUtils.do_resize (local_path, tmp_thumbnail_path (local_path), thumbnail_width, thumbnail_height);
	}

	public string create_tmp_image (string local_path) {
		return OpenCVImageUtils.do_resize (local_path, tmp_image_path (local_path), image_width, image_height);
	}

	/// <summary>
	/// Call once url is the uploaded image's: the temporary copies become its cache files.
	/// </summary>
	public void rename_tmp_files (string local_path) {
		File.Move (tmp_image_path (local_path), local_cache_file_path (), true);
		File.Move (tmp_thumbnail_path (local_path), local_thumbnail_file_path (), true);
	}

	private string tmp_image_path (string local_path) {
		return Path.Combine (Application.persistentDataPath, "tmp_image_" + Path.GetFileName (local_path));
	}

	private string tmp_thumbnail_path (string local_path) {
		return Path.Combine (Application.persistentDataPath, "tmp_thumbnail_" + Path.GetFileName (local_path));
	}

	private string url_hash () {
		return Convert.ToHexString (MD5.HashData (Encoding.UTF8.GetBytes (url))).ToLower ();
	}

	/// <summary>
	/// The image's extension keeps the encoder of the resize right; ".jpg" when the url has none.
	/// </summary>
	private string url_extension () {
		string extension = Path.GetExtension (url.Split ('?')[0]);
		return extension == string.Empty ? ".jpg" : extension.ToLower ();
	}
}
