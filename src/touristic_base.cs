/*
 * Shared base for the touristic screens, built on parse_base. On start it prompts through
 * ElravexVersion, and each update maps the Escape key to quitting or to on_back. Its sync helpers
 * fill the static instances lists from Parse and chain through continuations: on success each runs
 * the next action, and on failure each stores an empty list and sets status to Failure.
 * sync_all_local_storages downloads missing cache files for panoramas and information items and
 * counts completions down, so its continuation runs once. tutorial_sequence then picks the next
 * level from how many apps and panoramas are loaded.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;
using System;

public class touristic_base : parse_base {

	/// <summary>
	/// Number of local-cache syncs still outstanding. sync_all_local_storages sets it, and
	/// update_sync_count decrements it once per item.
	/// </summary>
	private int sync_count 					= 0;
	/// <summary>
	/// Continuation run when sync_count reaches zero; when it is null, completion sets status to
	/// Success instead.
	/// </summary>
	private Action after_sync_action 		= null;

	public touristic_base():base()
	{}

	public override void on_awake()
	{
		base.on_awake();
		Core.get_instance();
	}

	public override void on_start()
	{
		if(ElravexVersion.active!=null){
			ElravexVersion.active.prompt();
		}
		base.on_start();
	}

	public override void on_update()
	{
		check_back_button();
		base.on_update();
	}

	public override void on_application_quit() 
	{
	    base.on_application_quit();
	}

	protected void sync_all_local_storages(Action action = null)
	{
		Debug.Log("sync_all_local_storages");
		after_sync_action = action;
		// Example: 3 panoramas and 2 information items give 5, and each item decrements once, so
		// the fifth completion runs the continuation. The count must be set before any sync
		// starts, because already-cached items decrement synchronously.
		sync_count = TouristicPanorama.instances.Count + TouristicInformation.instances.Count;
		if(sync_count > 0){
			foreach(var instance in TouristicPanorama.instances){sync_local_storage(instance);}
			foreach(var instance in TouristicInformation.instances){sync_local_storage(instance);}
		}else{
			// With nothing to sync there is nothing to count down, so the continuation runs
			// immediately.
			if(action!=null){action();}else{status = ParseStatus.Success;}
		}
	}

	private void sync_local_storage(TouristicCached instance)
	{
		Debug.Log("sync_local_storage "+sync_count);
		// Only missing cache files are downloaded; an item whose file already exists counts as
		// done at once.
		if(!File.Exists(instance.local_cache_file_path())){
			// ContinueWith runs whether the download task faulted or succeeded, so the item is
			// always counted down and the thumbnail sync is attempted either way.
			HttpTask.download_async(instance.url,instance.local_cache_file_path()).ContinueWith(t => {
				instance.sync_thumbnail();
				update_sync_count();
			});
		}else{
			update_sync_count();
		}
	}

	private void update_sync_count()
	{
		// Downloads finish on pool threads, so the decrement is atomic. Uses <= rather than == so an
		// extra decrement still finishes instead of hanging.
		if(System.Threading.Interlocked.Decrement(ref sync_count) <= 0){
			if(after_sync_action!=null){after_sync_action();}else{status = ParseStatus.Success;}
		}
	}

	public void sync_app_list(Action action = null)
	{
		Debug.Log("sync_app_list");
		// Passed to ParseUtils.get_list as query options: global set to false, and descending
		// order by createdAt.
		var query = new Dictionary<string, object>{
			{"global",false},
			{"order-by-descending","createdAt"},
		};
		ParseUtils.get_instance().get_list<TouristicApp>(t => {
			TouristicApp.instances = t;
			if(action!=null){action();}else{status = ParseStatus.Success;}
		},e => {
			// On failure the list is replaced with an empty one, so later Count and Where calls
			// don't meet null. The continuation is not run, so a chained sequence stops here.
			TouristicApp.instances = new List<TouristicApp>();
			status = ParseStatus.Failure;
		},query);
	}

	protected void sync_link_list(Action action = null)
	{
		Debug.Log("sync_link_list");
		ParseUtils.get_instance().get_list<TouristicLink>(t => {
			Debug.Log("Success sync_link_list");
			TouristicLink.instances = t;
			// Placeables are marked dirty after the link list is replaced; the hotspot sync does
			// the same.
			TouristicPlaceable.set_dirty();
			if(action!=null){action();}else{status = ParseStatus.Success;}
		},e => {
			TouristicLink.instances = new List<TouristicLink>();
			Debug.Log("Failure sync_link_list");
			status = ParseStatus.Failure;
		});
	}

	protected void sync_hotspot_list(Action action = null)
	{
		Debug.Log("sync_hotspot_list");
		ParseUtils.get_instance().get_list<TouristicHotspot>(t => {
			Debug.Log("Success sync_hostspot_list");
			TouristicHotspot.instances = t;
			TouristicPlaceable.set_dirty();
			if(action!=null){action();}else{status = ParseStatus.Success;}
		},e => {
			TouristicHotspot.instances = new List<TouristicHotspot>();
			Debug.Log("Failure sync_hostspot_list");
			status = ParseStatus.Failure;
		});
	}

	public void sync_panorama_list(Action action = null)
	{
		Debug.Log("sync_panorama_list");
		ParseUtils.get_instance().get_list<TouristicPanorama>(t => {
			TouristicPanorama.instances = t;
			if(action!=null){action();}else{status = ParseStatus.Success;}
		},e => {
			TouristicPanorama.instances = new List<TouristicPanorama>();
			status = ParseStatus.Failure;
		});
	}

	public void sync_information_list(Action action = null)
	{
		Debug.Log("sync_information_list");
		ParseUtils.get_instance().get_list<TouristicInformation>(t => {
			TouristicInformation.instances = t;
			if(action!=null){action();}else{status = ParseStatus.Success;}
		},e => {
			TouristicInformation.instances = new List<TouristicInformation>();
			status = ParseStatus.Failure;
		});
	}

	protected void tutorial_sequence()
	{
		// Routes by app count. Zero apps creates and activates a new app and sends the user to
		// touristic_app_add. Exactly one app becomes active. With more than one, the current
		// active app is kept. If the active app has no panoramas, the next level becomes
		// touristic_panorama_select_chooser; otherwise on_success_level stays as the caller set
		// it.
		Debug.Log("tutorial_sequence: "+TouristicApp.instances.Count);
		if(TouristicApp.instances.Count==0){
			Debug.Log("TouristicApp.instances.Count == 0");
			TouristicApp.active = new TouristicApp();
			TouristicApp.instances.Add(TouristicApp.active);
			on_success_level = "touristic_app_add";
			status = ParseStatus.Success;
			return;
		}else if(TouristicApp.instances.Count==1){
			Debug.Log("TouristicApp.instances.Count == 1");
			TouristicApp.active = TouristicApp.instances[0];
		}

		if(TouristicApp.active != null && TouristicPanorama.instances != null){
			// Example: with 4 loaded panoramas and none whose app Is the active one, count is 0
			// and the user is sent to panorama selection.
			int count = TouristicPanorama.instances.Where(p=> p.app.Is(TouristicApp.active) ).Count();
			if(count == 0){
				on_success_level = "touristic_panorama_select_chooser";
			}
		}
		Debug.Log("on_success_level: "+on_success_level);
		status = ParseStatus.Success;	
	}

	private void check_back_button()
	{
		// On the touristic_feed scene, Escape quits the application. Elsewhere it raises on_back,
		// which each screen registers with its own destination.
		if(Input.GetKeyDown (KeyCode.Escape)){
 			if(Application.loadedLevelName == "touristic_feed"){
 				Application.Quit();
 			}else{
				EventManager.get_instance().execute("on_back");
 			}
 		}
	}
}
