/*
 * Syncs the information list and then all local storages, and returns to
 * touristic_information_edit on success or failure; apply is skipped when Parse is not
 * initialized.
 */
using UnityEngine;

public class touristic_information_edit_apply : touristic_base
{
	// operations
	public override void on_start()
	{
		base.on_start ();
		on_success_level = "touristic_information_edit";
		on_failure_level = "touristic_information_edit";
		if (ParseUtils.get_instance ().is_initialized()) {
			apply ();
		}
	}

	public void apply()
	{
		sync_information_list(()=>sync_all_local_storages());
	}
}
