/*
 * Edits the active panorama within the active app. It provides a name field that saves on every
 * change, a button that makes the panorama the app's root, and routes to VR edit, VR preview and
 * back. The name field handlers are registered at awake, while the remaining handlers and the UI
 * are set up only when Parse is initialized. The root button is hidden when the panorama already
 * is the root.
 */
using UnityEngine;

public class touristic_scene_edit : touristic_base
{
	// attributes
	GameObject on_root_panorama_object;
	/// <summary>
	/// Set by the save continuation, which may run outside the main thread, and read in on_update
	/// so UI changes happen inside Unity's update loop.
	/// </summary>
	bool dirty = false;

	// operations
	public override void on_awake()
	{
		base.on_awake ();
		// Registered before the Parse check in on_start, so these handlers exist even when the
		// rest of the screen setup is skipped.
		init_awake_events ();
	}

	public override void on_start()
	{
		base.on_start ();
		if (!ParseUtils.get_instance ().is_initialized ()) {
			return;
		}
		init_ui ();	
		init_events ();
		update_ui ();
	}

	public override void on_update()
	{
		base.on_update ();
		if (dirty) {
			dirty = false;
			update_ui();
		}
	}

	void init_awake_events()
	{
		EventManager.get_instance().add_callback("on_scene_name_inputfield_start",(object d)=>{
			var input_field = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
			input_field.text = TouristicPanorama.active.name;
		});
		EventManager.get_instance().add_callback("on_scene_name_inputfield",(object d)=>{
			var input_field = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
			TouristicPanorama.active.name = input_field.text;
			// Each edit is saved straight away, and the result is only logged.
			TouristicPanorama.active.SaveAsync().ContinueWith(t => {
				Debug.Log("name saved");		
			});
		});
	}

	void init_events()
	{
		EventManager.get_instance().add_callback("on_back",(object d) => {
			Router.get_instance().navigate("touristic_app_edit");
		});
		EventManager.get_instance().add_callback("on_root_panorama",(object d) => {
			// Hidden immediately, without waiting for the save; once it finishes, update_ui shows
			// the button again if the app root does not match the active panorama.
			on_root_panorama_object.SetActive(false);
			TouristicApp.active.update_root_panorama(TouristicPanorama.active.parse_object)
			.ContinueWith(t =>{
				dirty = true;
			});
		});
		EventManager.get_instance().add_callback("on_scene_edit_vr",(object d) => {
			Router.get_instance().navigate("touristic_scene_edit_vr");
		});
		EventManager.get_instance().add_callback("on_scene_play_vr",(object d) => {
			Router.get_instance().navigate("touristic_scene_preview_vr");
		});
		EventManager.get_instance().add_callback("on_scene_vr_back",(object d) => {
			Router.get_instance().navigate("touristic_panorama_edit_apply");
		});
	}

	void init_ui()
	{
		// Looked up once while it is still active, because GameObject.Find does not return
		// inactive objects.
		on_root_panorama_object = GameObject.Find ("on_root_panorama");		
	}

	void update_ui()
	{
		if (TouristicApp.active.root_panorama.Is (TouristicPanorama.active)) {
			on_root_panorama_object.SetActive(false);
		}else{
			on_root_panorama_object.SetActive(true);		
		}
	}
}
