using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the scenes that wait on Parse. Worker threads only write status; on_update, on the main
/// thread, calls on_finish once status is Success or Failure.
/// </summary>
public class parse_base : cardboard_base {

	public enum ParseStatus { Working, Success, Failure }

	public volatile ParseStatus status = ParseStatus.Working;
	public string on_success_level = null;
	public string on_failure_level = null;
	public float progress = 0f;
	public float progress_increment_ratio = 0.001f;
	public string progress_message = string.Empty;

	private bool finished = false;
	private Text loading_text = null;

	public override void on_awake()
	{
		base.on_awake();
		EventManager.get_instance().add_callback("on_home", (data) => {
			Router.get_instance().navigate("touristic_home");
		});
	}

	public override void on_update()
	{
		base.on_update();
		progress = System.Math.Min(1f, progress + progress_increment_ratio);
		update_loading();
		if(!finished && status != ParseStatus.Working){
			finished = true;
			on_finish();
		}
	}

	/// <summary>
	/// Shows the "loading" object (made when the scene has none) with the progress and its message.
	/// </summary>
	public void add_loading()
	{
		GameObject loading = GameObject.Find("loading");
		if(loading == null){
			loading = new GameObject("loading");
			GameObject canvas = GameObject.Find("Canvas");
			if(canvas != null){
				loading.transform.parent = canvas.transform;
			}
		}
		loading.SetActive(true);
		loading_text = loading.GetComponent<Text>();
		if(loading_text == null){
			loading_text = loading.AddComponent<Text>();
		}
		update_loading();
	}

	private void update_loading()
	{
		if(loading_text != null){
			loading_text.text = (int)(progress * 100f) + "% " + progress_message;
		}
	}

	public virtual void on_finish()
	{
		string level = status == ParseStatus.Success ? on_success_level : on_failure_level;
		if(!string.IsNullOrEmpty(level)){
			Router.get_instance().navigate(level);
		}
	}
}
