/*
 * A panorama image model that uploads a local picture and its thumbnail, then saves itself,
 * keeping loaded panoramas in a static list. initialize takes the name from the file name and gets
 * temporary paths from create_tmp_thumbnail and create_tmp_image. It then chains two uploads and a
 * save through nested callbacks, so each step starts only after the previous one succeeds.
 * get_list loads panoramas, optionally for one app, and create_license places a license text
 * panel.
 */
using UnityEngine;
using Parse;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class TouristicPanorama : TouristicCached {


	public ParseObject app;
	public string name = string.Empty;
	public string author = string.Empty;
	public string license = string.Empty;
	public static TouristicPanorama active = null;
	public static List<TouristicPanorama> instances = new List<TouristicPanorama>();

	public TouristicPanorama () {
	}
	public TouristicPanorama (
		ParseObject app,
		string name,
		string url,
		ParseFile file,
		string local_path
	){
		this.app = app;
		this.name = name;
		this.url = url;
		this.file = file;
	}

	/** UI */
	private TouristicPanoramaUI ui_instance = null;
	/// <summary>
	/// Created lazily and resynced on every call, so each caller sees current values.
	/// </summary>
	public TouristicPanoramaUI get_ui_instance(){
		if ( ui_instance == null ) ui_instance = new TouristicPanoramaUI ();
		ui_instance.sync (this);
		return ui_instance;
	}

	/// <summary>
	/// Runs the steps strictly in order: thumbnail callback, image upload, thumbnail upload, save.
	/// Temporary files are renamed and completed_action is called only after a successful save. Any
	/// failure is only logged, and completed_action never fires.
	/// </summary>
	public void initialize (string local_path, Action<string> completed_action, Action<string> on_thumbnail_updated = null ) {

		// Requires an active app, and the panorama always belongs to it whatever app it had
		// before.
		app = TouristicApp.active.parse_object;
		name = Path.GetFileName( local_path );	

		string tmp_thumbnail_path = create_tmp_thumbnail ( local_path );
		{
			// The thumbnail path is reported synchronously, before any upload begins.
			if (on_thumbnail_updated != null) on_thumbnail_updated (tmp_thumbnail_path);
		}
		string tmp_image_path = create_tmp_image (local_path);
		{
			ParseUtils.get_instance ().file_upload (tmp_image_path,
				(ParseFile parse_file) => {
					
					Debug.Log ("file_upload completed:" + local_path + " " + parse_file);
					
					// file and url are set here and stay set even if the thumbnail upload or the
					// save later fails.
					file = parse_file;
					url = parse_file.Url.ToString ();
					
					ParseUtils.get_instance ().file_upload (tmp_thumbnail_path,
						(ParseFile thumbnail_parse_file) => {
							
							icon_file = thumbnail_parse_file;
							icon_url = thumbnail_parse_file.Url.ToString ();
							
							SaveAsync ().ContinueWith (t => {
			
								if (t.IsFaulted || t.IsCanceled == true) {
									Debug.Log ("Failure " + t.Exception);
								} else {
									Debug.Log ("Success");
									// Runs only after a successful save, so a failed save leaves
									// the temporary files unrenamed.
									rename_tmp_files ( local_path );
									sync_thumbnail ();
									completed_action (url);	
								}
								
							});
							
						},
						(string f) => {
							Debug.Log ("Failure " + f);
						}
					);
					
				},
				(string f) => {
					Debug.Log ("Failure " + f);
				}
			);
		}
	}
	public static Task get_list ( ParseObject app = null, bool replace = true, Action action = null ) {
		var constraints = new Dictionary<string, object >(){
			{ "global", true }
		};
		if (app != null) {
			constraints ["equal"] = new Dictionary<string, object>() {
				{ "app", app }
			};
		}
		return ParseUtils.get_instance().get_list<TouristicPanorama> (
			(List<TouristicPanorama> items) => {
				Debug.Log ("success:" + items.Count);
				// With replace, the list reference is swapped; otherwise items are appended with
				// no duplicate check.
				if (replace) {
					TouristicPanorama.instances = items;
				} else {
					TouristicPanorama.instances.AddRange ( items );
				}
				if (action != null) action.Invoke ();
			},
			(string t) => {
				Debug.Log ("error");
			},
			constraints
		);
	}


	public GameObject create_license (bool edit_mode) {
		GameObject container = new GameObject("license");
		Vector3 v;
		// x -1024 gives a u of -0.25, and y 2048 gives 0.5 before conversion.
		int license_position_x = -1024;
		int license_position_y = 2048;

		v = CardboardUtils.uv_to_spherical ( 
			500f,
			license_position_x / 4096f,
			license_position_y / 4096f
		);
		GameObject license = FocusButtonUtil.create_generic_ugui (
			v,
			"Prefabs/3d/TouristicPanoramaLicenseText",
			container,
			this,
			true
		);
		return container;
	}

}
