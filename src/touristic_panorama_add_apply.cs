/*
 * Uploads up to eight selected photos as panoramas, joins them with links, and sets the app's root
 * panorama. apply takes the paths one at a time and is called again from each initialize url
 * callback, collecting the returned urls. When no paths remain it syncs the panorama list and
 * starts create_link, which links each new panorama to the next one and the last one back to the
 * first. update_app then saves the first new panorama as the app root and, on success, routes to
 * touristic_app_made.
 */
using UnityEngine;
using Parse;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class touristic_panorama_add_apply : touristic_base
{
	// attributes
	int max = 8;
	int panorama_count;
	int current_process;
	List<string> added_panorama_urls = new List<string>();
	string added_panorama_url_first = string.Empty;

	// operations
	public override void on_start()
	{
		base.on_start ();
		on_success_level = "touristic_panorama_edit_apply";
		on_failure_level = "touristic_panorama_edit_apply";
		progress_increment_ratio = 0.002f;
		if (ParseUtils.get_instance ().is_initialized()) {
			
			if (TouristicFinder.active_pathes.Count > max) {
				TouristicFinder.active_pathes.RemoveRange (max, TouristicFinder.active_pathes.Count - max);
			}
			
			// Counted after trimming, so the progress total matches what is uploaded; for example,
			// 10 selected photos show as n/8.
			panorama_count = TouristicFinder.active_pathes.Count;
			added_panorama_urls.Clear ();
			apply ();
		}
	}

	public void apply()
	{
		Debug.Log ("apply");
		progress = 0;
		if (TouristicFinder.active_pathes.Count > 0) {
			current_process ++; 
			string active_path = TouristicFinder.active_pathes[0];
			Debug.Log("active_path:" + active_path);
			TouristicFinder.active_pathes.RemoveAt(0);
			progress_message = "Photos: " + current_process.ToString() + "/" + panorama_count.ToString() +  " " + Path.GetFileName(active_path) + " is processing...";
			TouristicPanorama tp = new TouristicPanorama();
			// Only the url callback moves on to the next path; the thumbnail callback does
			// nothing.
			tp.initialize(active_path,(url)=>{
				added_panorama_urls.Add(url);
				apply();
			},
			(thumbnail_path)=>{			
			});

		}
		else
		{
			sync_panorama_list(()=>{
				progress_message = "Finalizing photos";
				// Remembered so the last link can point back to the first new panorama; it is
				// empty when nothing was added.
				added_panorama_url_first = added_panorama_urls.FirstOrDefault() ?? string.Empty;
				create_link();
			});
		}
	}

	void create_link()
	{				
		progress_message = "Create links";
		progress = 0.1f;
		if (added_panorama_urls.Count > 0) {
			
			string active_url = added_panorama_urls [0];
			added_panorama_urls.RemoveAt (0);
			TouristicPanorama from_panorama = TouristicPanorama.instances.FirstOrDefault(p=>p.url == active_url);
			string to_panorama_url = string.Empty;
			// With urls A, B and C this makes links A to B and B to C, and then C, the last one,
			// links back to the remembered first url A, closing a ring. A single photo links to
			// itself.
			if(added_panorama_urls.Count > 0)
			{
				to_panorama_url = added_panorama_urls[0];
			}else{
				to_panorama_url = added_panorama_url_first;
			}
			TouristicPanorama to_panorama = TouristicPanorama.instances.FirstOrDefault(p=>p.url == to_panorama_url);
			float x = 0;
			float y = 2048;
			// TouristicLink.add is not awaited here; create_link calls itself straight away for
			// the next url.
			TouristicLink.add (x, y, TouristicApp.active.parse_object, from_panorama.parse_object, to_panorama.parse_object);
			create_link ();
		} else {
			update_app ();
		}
	}

	void update_app()
	{					
		TouristicPanorama active_panorama = TouristicPanorama.instances.FirstOrDefault(p=>p.url == added_panorama_url_first);
		// Falls back to any panorama of the active app when no new url matched, for example when
		// no photo was added.
		if(active_panorama == null)
		{
			active_panorama = TouristicPanorama.instances.FirstOrDefault(p=>p.app.Is(TouristicApp.active));
		}
		Debug.Log ("active_panorama: " + active_panorama);
		// The local field is set before the server update, so the app state already points at the
		// new root.
		TouristicApp.active.root_panorama = active_panorama.parse_object;
		TouristicApp.active.update_root_panorama (active_panorama.parse_object)
		.ContinueWith(d =>{
			if(d.IsFaulted || d.IsCanceled) {
				status = parse_base.ParseStatus.Failure;
				return;
			}
			on_success_level = "touristic_app_made";
			status = parse_base.ParseStatus.Success;
		});
	}
}
