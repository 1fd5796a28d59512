/*
 * Drives the VR scene's edit screen. On start it registers event callbacks, looks up its panels
 * and hides them, turns off head tracking and dual view, sets the shared scene statics to edit
 * mode and loads the touristic_scene_vr level additively. UI events add links and hotspots at the
 * point the head faces; they also open, close, navigate or delete them and edit hotspot text and
 * the active panorama's name. Each edit mode shows its panel and reshapes the touch area, and the
 * cancel handlers return to the default layout. The handlers read the static
 * TouristicHotspot.active and TouristicPanorama.active.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using VRTouristic;
using Parse;

public class touristic_scene_edit_vr : touristic_base {
	private GameObject right_panel;
	private GameObject left_panel;
	/// <summary>
	/// Lists the active app's other panoramas as link targets; it is visible only in link-add mode.
	/// </summary>
	private GameObject link_panel = null;
	private uGUIListGeneric link_list;
	/// <summary>
	/// Editor for the active hotspot's text, shown only in hotspot edit mode.
	/// </summary>
	private GameObject hotspot_panel = null;
	private InputField hotspot_input;
	private GameObject panorama_panel = null;
	private InputField panorama_input;
	/// <summary>
	/// Label that follows the active panorama's name as it is typed.
	/// </summary>
	private Text panorama_name_text;

	/// <summary>
	/// Returns before any setup when ParseUtils is not initialized, so no events are registered and
	/// the VR level is never loaded.
	/// </summary>
	public override void on_start() {
		base.on_start ();
		if (!ParseUtils.get_instance ().is_initialized ()) {
			return;
		}

		init_events ();
		init_ui ();

		Core.get_instance ().headtracking_mode = VRUtils.VRHeadTrakingMode.Nothing;
		Core.get_instance ().dual_view = false;
		// touristic_scene_vr reads these statics once the added level starts, so they are set
		// before LoadLevelAdditive is called.
		touristic_scene_vr.edit_mode = true;
		touristic_scene_vr.feed_mode = false;
		// Loading additively keeps this screen's UI objects alive alongside the VR scene.
		Application.LoadLevelAdditive ("touristic_scene_vr");
	}

	/// <summary>
	/// Handlers that act on a link, hotspot or panorama take it from the GameObject passed as the
	/// event data, through GetInstance.
	/// </summary>
	private void init_events() {
		EventManager.get_instance().add_callback("on_back", (d) => {
			Router.get_instance ().navigate ("touristic_scene_edit");
		});
		EventManager.get_instance().add_callback("on_scene_link_add_mode", (d) => {
			on_scene_link_add_mode ();
		});
		EventManager.get_instance().add_callback("on_scene_link_add_mode_cancel", (d) => {
			on_scene_link_add_mode_cancel ();
		});
		EventManager.get_instance().add_callback("on_link_add", (d) => {
			// The event data here is the list item for the chosen target panorama.
			TouristicPanorama to_panorama = (d as GameObject).GetInstance<TouristicPanorama>();		
			int x = 0;
			int y = 0;
			get_focus_position_in_xy (out x, out y);
			// The link is placed at the current gaze point, in the 4096-based coordinates from
			// get_focus_position_in_xy.
			TouristicLink.add (x, y, to_panorama.parse_object);
			// Leaves link-add mode once the link is added, which clears the list and restores the
			// default touch area.
			on_scene_link_add_mode_cancel();
		});
		EventManager.get_instance().add_callback("on_link_pressed", (d) => {
			TouristicLink link = (d as GameObject).GetInstance<TouristicLink>();
			link.open ();
		});
		EventManager.get_instance().add_callback("on_link_close", (d) => {
			TouristicLink link = (d as GameObject).GetInstance<TouristicLink>();
			link.close ();
		});

		EventManager.get_instance().add_callback("on_link_navigate", (d) => {
			TouristicLink link = (d as GameObject).GetInstance<TouristicLink>();
			link.navigate ();
		});
		EventManager.get_instance().add_callback("on_link_delete", (d) => {
			TouristicLink link = (d as GameObject).GetInstance<TouristicLink>();
			link.delete ();
		});

		EventManager.get_instance().add_callback("on_hotspot_pressed", (d) => {
			TouristicHotspot hotspot = (d as GameObject).GetInstance<TouristicHotspot>();
			hotspot.open ();
		});
		EventManager.get_instance().add_callback("on_hotspot_close", (d) => {
			TouristicHotspot hotspot = (d as GameObject).GetInstance<TouristicHotspot>();
			hotspot.close ();
		});
		// Makes this hotspot the active one before entering edit mode, because that mode fills the
		// input from TouristicHotspot.active.body.
		EventManager.get_instance().add_callback("on_hotspot_select", (d) => {
			TouristicHotspot hotspot = (d as GameObject).GetInstance<TouristicHotspot>();
			TouristicHotspot.active = hotspot;
			on_hotspot_edit_mode ();
		});
		EventManager.get_instance().add_callback("on_hotspot_delete", (d) => {
			TouristicHotspot hotspot = (d as GameObject).GetInstance<TouristicHotspot>();
			hotspot.delete ();
			// After deleting, closes the editor and returns to the default layout.
			on_hotspot_edit_mode_cancel ();
		});
		// Commits the typed text to the active hotspot and saves it in the background; the
		// continuation only logs once the save task ends.
		EventManager.get_instance().add_callback("on_hotspot_input", (d) => {
			TouristicHotspot.active.body = hotspot_input.text;
			TouristicHotspot.active.SaveAsync().ContinueWith((t) => {	
				Debug.Log("Saved");
			});
		});
		// Updates the text live without saving, then refreshes the bound UI through
		// UISyncListener.
		EventManager.get_instance().add_callback("on_hotspot_input_value_change", (d) => {
			TouristicHotspot.active.body = hotspot_input.text;
			UISyncListener.refill();
		});
		EventManager.get_instance().add_callback("on_hotspot_add", (d) => {
			int x = 0;
			int y = 0;
			get_focus_position_in_xy (out x, out y);
			// Adds a hotspot at the gaze point, then opens hotspot edit mode.
			TouristicHotspot.add (x, y);
			on_hotspot_edit_mode ();
		});
		EventManager.get_instance().add_callback("on_hotspot_edit_mode_cancel", (d) => {
			on_hotspot_edit_mode_cancel();
		});
		EventManager.get_instance().add_callback("on_panorama_edit", (d) => {
			on_panorama_edit_mode ();
		});
		// Commits the name, refreshes the label and saves the active panorama in the background.
		EventManager.get_instance().add_callback("on_panorama_input", (d) => {
			TouristicPanorama.active.name = panorama_input.text;
			update_panorama_name_text ();
			TouristicPanorama.active.SaveAsync().ContinueWith((t) => {	
				Debug.Log("Saved");
			});
		});
		// Updates the name and label live, with no save.
		EventManager.get_instance().add_callback("on_panorama_input_value_change", (d) => {
			TouristicPanorama.active.name = panorama_input.text;
			update_panorama_name_text ();
		});
		EventManager.get_instance().add_callback("on_panorama_edit_mode_cancel", (d) => {
			on_panorama_edit_mode_cancel();
		});
	}

	/// <summary>
	/// Finds the UI by object name. GameObject.Find only returns active objects, so each panel is
	/// found before it is hidden, and a second lookup of a hidden panel would return null.
	/// </summary>
	private void init_ui() {
		right_panel = GameObject.Find ("right_panel");
		left_panel = GameObject.Find ("left_panel");

		link_list = GameObject.Find ("link_list").GetComponent<uGUIListGeneric> ();

		link_panel = GameObject.Find ("link_panel");
		link_panel.SetActive (false);

		hotspot_panel = GameObject.Find ("hotspot_panel");
		hotspot_input = GameObject.Find ("on_hotspot_input").GetComponent<InputField> ();
		hotspot_panel.SetActive (false);

		panorama_panel = GameObject.Find ("panorama_panel");
		panorama_input = GameObject.Find ("on_panorama_input").GetComponent<InputField> ();
		panorama_name_text = GameObject.Find ("panorama_name_text").GetComponent<Text> ();
		// Requires TouristicPanorama.active to be set before this screen starts.
		update_panorama_name_text ();
		panorama_panel.SetActive (false);
	}

	private void update_panorama_name_text() {
		panorama_name_text.text = TouristicPanorama.active.name;
	}

	/// <summary>
	/// Turns the head's current facing into coordinates on a 4096 grid. Yaw and pitch go through
	/// CardboardUtils.angle_to_uv, and each uv component is scaled by 4096 and truncated: a uv of
	/// (0.25, 0.5) gives x = 1024, y = 2048. It reads touristic_scene_vr.active, so it works only
	/// after the VR level has started.
	/// </summary>
	protected void get_focus_position_in_xy(out int x, out int y) {
		Quaternion CameraQuaternion = touristic_scene_vr.active.cardboard_head.transform.rotation;
		float yaw = CameraQuaternion.getYawAdjusted ();
		float pitch = CameraQuaternion.getPitchAdjusted ();
		Vector2 uv = CardboardUtils.angle_to_uv (yaw, pitch);				
		x = (int)(uv.x * 4096f);
		y = (int)(uv.y * 4096f);
	}

	/// <summary>
	/// Sets the screen region that drives touch look, and toggles the side panels. It does nothing
	/// when no CardboardTouchLook is active, and an unknown mode changes nothing. On a 1600×900
	/// screen, default gives a rect 1400 wide, link_add gives 1200 wide, and the two edit modes
	/// give the full 1600 width by 731.25 high.
	/// </summary>
	private void update_touch_area(string mode) {
		if (CardboardTouchLook.active != null) {		
			switch (mode) {
			case "default":
				right_panel.SetActive (true);
				left_panel.SetActive (true);
				CardboardTouchLook.active.touch_area = new Rect (0, 0, Screen.width * 0.875f, Screen.height);
				break;
			// This mode leaves the side panels as they are.
			case "link_add":
				CardboardTouchLook.active.touch_area = new Rect (0, 0, Screen.width * 0.75f, Screen.height);
				break;
			case "hotspot_edit":
			case "panorama_edit":
				right_panel.SetActive (false);
				left_panel.SetActive (false);
				CardboardTouchLook.active.touch_area = new Rect (0, 0, Screen.width, Screen.height * 0.8125f);
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the target list from scratch. It offers only panoramas of the active app and skips
	/// the current one, so a panorama is never offered as a link to itself.
	/// </summary>
	private void on_scene_link_add_mode() {
		update_touch_area ("link_add");
		link_panel.SetActive (true);
		link_list.clear_children ();

		foreach (TouristicPanorama panorama in TouristicPanorama.instances.Where(p => p.app.Is(TouristicApp.active))) {
			if (panorama != TouristicPanorama.active) {
				link_list.add_child (panorama);
			}
		}
	}

	/// <summary>
	/// Restores the default layout and empties and hides the list.
	/// </summary>
	private void on_scene_link_add_mode_cancel() {
		update_touch_area ("default");
		link_list.clear_children ();
		link_panel.SetActive (false);
	}

	/// <summary>
	/// Copies the active hotspot's body into the input, so TouristicHotspot.active must be set
	/// first.
	/// </summary>
	private void on_hotspot_edit_mode() {
		update_touch_area ("hotspot_edit");
		hotspot_panel.SetActive (true);
		hotspot_input.text = TouristicHotspot.active.body;
	}

	private void on_hotspot_edit_mode_cancel() {
		update_touch_area ("default");
		hotspot_panel.SetActive (false);
	}

	/// <summary>
	/// Copies the active panorama's name into the input, so TouristicPanorama.active must be set
	/// first.
	/// </summary>
	private void on_panorama_edit_mode() {
		update_touch_area ("panorama_edit");
		panorama_panel.SetActive (true);
		panorama_input.text = TouristicPanorama.active.name;
	}

	private void on_panorama_edit_mode_cancel() {
		update_touch_area ("default");
		panorama_panel.SetActive (false);
	}
}
