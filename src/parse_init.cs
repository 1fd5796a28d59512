using UnityEngine;

/// <summary>
/// Starts Parse and signs the user in, then goes to the feed; on failure back to the opening.
/// </summary>
public class parse_init : touristic_base {

	public override void on_start()
	{
		base.on_start();
		on_success_level = "touristic_feed";
		on_failure_level = "touristic_opening";
		ParseUtils.get_instance().init();
		ParseUtils.get_instance().login_with_facebook(() => {
			ParseUtils.get_instance().update_user_by_integrated_user(() => {
				Core.get_instance().storable.auth_type = "facebook";
				Core.get_instance().save_storable();
				status = ParseStatus.Success;
			}, on_failed);
		}, on_failed);
	}

	private void on_failed(string e)
	{
		Debug.Log("parse_init failed: " + e);
		status = ParseStatus.Failure;
	}
}
