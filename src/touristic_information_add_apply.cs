/*
 * Uploads the selected files one at a time and stores each one as a TouristicInformation record,
 * then syncs the information list. apply removes the first active path and uploads it,
 * create_information saves the record, and a successful save calls apply again. The loop ends when
 * the active path list is empty. A failed upload or save sets the status to Failure, which stops
 * the chain, and both outcomes lead to touristic_information_edit_apply.
 */
using UnityEngine;
using Parse;
using System.IO;

public class touristic_information_add_apply : touristic_base
{
	// operations
	public override void on_start()
	{
		base.on_start ();
		on_success_level = "touristic_information_edit_apply";
		on_failure_level = "touristic_information_edit_apply";
		if (ParseUtils.get_instance ().is_initialized())
		{
			apply ();
		}
	}

	public void apply()
	{
		progress = 0;
		// An empty list is both the case with nothing selected and the normal exit after the last
		// file.
		if(TouristicFinder.active_pathes.Count == 0)
		{
			sync_information_list();
			return;
		}
		string active_path = TouristicFinder.active_pathes[0];
		// The path is removed before the upload starts, so the re-entrant call to apply moves on
		// to the next path.
		TouristicFinder.active_pathes.RemoveAt(0);
		ParseUtils.get_instance().file_upload (active_path, delegate(ParseFile parse_file) 
		{
			this.progress = 0.9f;
			create_information(active_path,parse_file);			
		},
		delegate(string f) 
		{
			Debug.Log("Failure " + f);
			status = parse_base.ParseStatus.Failure;
		});
	}

	void create_information(string active_path,ParseFile parse_file)
	{
		string name = Path.GetFileName (active_path);
		string url = parse_file.Url.ToString ();
		TouristicInformation ti = new TouristicInformation { name = name, url = url, file = parse_file };
		ti.SaveAsync ().ContinueWith (t => {
			if (t.IsFaulted || t.IsCanceled) {
				Debug.Log("Failure " + t.Exception);
				status = parse_base.ParseStatus.Failure;
			} else {
				Debug.Log("Success");
				progress = 1;
				apply();
			}
		});
	}
}
