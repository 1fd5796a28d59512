/*
 * Syncs the panorama list and then all local storages, and continues to touristic_scene_edit on
 * success or failure; apply runs only when Parse is initialized.
 */
using UnityEngine;

public class touristic_panorama_edit_apply : touristic_base
{
	// operations
	public override void on_start()
	{
		base.on_start ();
		on_success_level = "touristic_scene_edit";
		on_failure_level = "touristic_scene_edit";
		if (ParseUtils.get_instance ().is_initialized()) {
			apply ();
		}
	}

	public void apply()
	{
		sync_panorama_list(()=>{
			sync_all_local_storages();
		});
	}
}
