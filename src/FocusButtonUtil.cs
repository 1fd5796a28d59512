using UnityEngine;
using UnityEngine.UI;
using System;
using VRTouristic;

/// <summary>
/// Makes the objects placed around the viewer: gaze buttons and panels from prefabs. Each is put at
/// position in its parent's space (without a parent, under the viewer's root), facing the viewer,
/// with its instance on an InstanceHolder so the event handlers can GetInstance it.
/// </summary>
public static class FocusButtonUtil {

	private const string generic_button_prefab = "Prefabs/3d/FocusButtonGeneric";

	/// <summary>
	/// center: the button's renderer hides while it is looked at (CenterBehaviour). fill_ui: the
	/// holder fills the button from the instance every frame.
	/// </summary>
	public static GameObject create_focus_button (
		Vector3 position,
		Action<GameObject> action,
		float seconds,
		float size,
		string prefab_path,
		bool center,
		GameObject parent,
		object instance,
		bool fill_ui
	){
		GameObject go = create_generic_ugui (position, prefab_path, parent, instance, fill_ui);
		FocusBehaviour focus = go.AddComponent<FocusBehaviour> ();
		focus.action = action;
		focus.seconds = seconds;
		focus.size = size;
		if ( center ) go.AddComponent<CenterBehaviour> ().focus_behaviour = focus;
		return go;
	}

	/// <summary>
	/// A gaze button that fires event_name with itself once looked at for seconds. It shows text on
	/// "name_text", the icon (a Resources path) on "icon_rawimage" and, when given, the image at
	/// rawimage_url on "image_rawimage".
	/// </summary>
	public static GameObject create_generic_button (
		Vector3 position,
		float seconds,
		float size,
		string icon_path,
		Vector3 scale,
		string event_name,
		string text,
		int font_size,
		GameObject parent,
		string rawimage_url,
		object instance
	){
		GameObject go = create_focus_button (
			position,
			(target) => {
				EventManager.get_instance ().execute (event_name, target);
			},
			seconds,
			size,
			generic_button_prefab,
			false,
			parent,
			instance,
			false
		);
		go.name = event_name;
		go.transform.localScale = scale;

		Text name_text = get_child_component<Text> (go, "name_text");
		name_text.text = text;
		name_text.fontSize = font_size;

		get_child_component<RawImage> (go, "icon_rawimage").texture = Resources.Load (icon_path) as Texture2D;

		if ( rawimage_url != string.Empty ) {
			get_child_component<RawImage> (go, "image_rawimage").load_from_url (rawimage_url);
		}
		return go;
	}

	public static GameObject create_generic_ugui (
		Vector3 position,
		string prefab_path,
		GameObject parent,
		object instance,
		bool fill_ui
	){
		GameObject go = GameObject.Instantiate (Resources.Load (prefab_path)) as GameObject;

		Transform parent_transform = null;
		if ( parent != null ) {
			parent_transform = parent.transform;
		} else if ( TouristicSceneLevel.get_active ().root != null ) {
			parent_transform = TouristicSceneLevel.get_active ().root.transform;
		}
		go.transform.parent = parent_transform;
		go.transform.localPosition = position;
		go.transform.localRotation = Quaternion.LookRotation (position);

		InstanceHolder holder = go.AddComponent<InstanceHolder> ();
		holder.instance = instance;
		holder.fill_ui = fill_ui;
		return go;
	}

	/// <summary>
	/// The prefab's child of that name, made when the prefab has none.
	/// </summary>
	private static T get_child_component<T> (GameObject go, string name) where T : Component {
		Transform child = go.transform.FindChild (name);
		if ( child == null ) {
			child = new GameObject (name).transform;
			child.parent = go.transform;
			child.localPosition = Vector3.zero;
			child.localRotation = Quaternion.identity;
		}
		T component = child.gameObject.GetComponent<T> ();
		if ( component == null ) component = child.gameObject.AddComponent<T> ();
		return component;
	}
}
