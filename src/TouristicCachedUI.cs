using UnityEngine;
using Parse;

public class TouristicCachedUI {

	public string local_url_rawimage = string.Empty;
	public string local_thumbnail_url_rawimage = string.Empty;
	public void sync(TouristicCached instance) {

		local_url_rawimage 				= "file://" + instance.local_cache_file_path ();
		local_thumbnail_url_rawimage 	= "file://" + instance.local_thumbnail_file_path ();
	}
}
