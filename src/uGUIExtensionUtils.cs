/*
 * Binds data objects and event payloads to uGUI widgets. FillUIWithInstance copies each public
 * string field into the child named after the field, choosing Text, Image sprite or RawImage
 * texture by the field's suffix. The on_ pairs read or set a Toggle, Slider or InputField on the
 * GameObject passed as event data, with defaults when that component is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;

public static class uGUIExtensionUtils {
	private static void fill_ui_with_instance(GameObject go, object instance) {
		Type tp = instance.GetType();
		FieldInfo[] fields = tp.GetFields();
		foreach(FieldInfo field in fields) {
			string key = field.Name;
			
			object value = field.GetValue(instance);
			if(value == null) {
				continue;
			}
			
			if(field.FieldType.Name == "String") {
				string raw_value = (string)value;
				
				// A plain name matches only direct children, so the child must be named exactly
				// like the field, e.g. title_text.
				Transform target = go.transform.FindChild(key);
				
				if(target != null) {
					if(key.EndsWith("_text")) {
						Text text = target.gameObject.GetComponent<Text>();
						if(text!=null) {
							// Placeholders such as {{player.name}} are filled from uGUIDictionary
							// first.
							text.text = uGUIDictionary.replace_text_with_dictionary(raw_value);
						}
					} else if(key.EndsWith("_image")) {
						Image image = target.gameObject.GetComponent<Image>();
						if(image != null) {
							image.sprite = Resources.Load<Sprite>(raw_value);
						}
					} else if(key.EndsWith("_rawimage")) {
						RawImage img = target.gameObject.GetComponent<RawImage>();
						if(img != null)  {
							if(raw_value.Contains("://")) {
								img.load_from_url(raw_value);
							} else {
								img.texture = Resources.Load(raw_value) as Texture2D;
							}
						}
					}
				}
			}
		}
	}
	
	public static void FillUIWithInstance(this GameObject go, object instance) {
		
		Type tp = instance.GetType();
		
		MethodInfo mi_is_dirty = tp.GetMethod ("is_dirty");
		MethodInfo mi_clear_dirty = tp.GetMethod("clear_dirty");
		
		// Objects with both is_dirty and clear_dirty are refilled only when dirty and are marked
		// clean first; any other object is refilled on every call.
		if(mi_is_dirty != null && mi_clear_dirty != null) {
			bool result = (bool)mi_is_dirty.Invoke(instance, null);
			if(result) {
				mi_clear_dirty.Invoke(instance, null);
				fill_ui_with_instance(go, instance);
			}
		} else {
			fill_ui_with_instance(go, instance);
		}
		
		
		
	}
	
	public static bool on_toggle(object data) {
		// data must be a GameObject; without a Toggle the result is true.
		GameObject go = data as GameObject;
		Toggle toggle = go.GetComponent<Toggle>();
		
		
		if(toggle != null) {
			return toggle.isOn;
		}
		
		return true;
	}
	
	public static void on_toggle_sync(object data, bool value) {
		GameObject go = data as GameObject;
		Toggle toggle = go.GetComponent<Toggle>();
		if(toggle != null) {
			toggle.isOn = value;
		}
	}
	
	public static float on_slider(object data) {
		GameObject go = data as GameObject;
		Slider slider = go.GetComponent<Slider>();
		
		if(slider != null) {
			return slider.value;
		}
		
		return 0;
	}
	
	public static void on_slider_sync(object data, float value) {
		GameObject go = data as GameObject;
		Slider slider = go.GetComponent<Slider>();
		if(slider != null) {
			slider.value = value;
		}
	}
	
	public static string on_inputfield(object data) {
		GameObject go = data as GameObject;
		InputField inputfield = go.GetComponent<InputField>();
		
		if(inputfield != null) {
			return inputfield.text;
		}
		
		return string.Empty;
	}
	
	public static void on_inputfield_sync(object data, string text) {
		GameObject go = data as GameObject;
		InputField inputfield = go.GetComponent<InputField>();
		if(inputfield != null) {
			inputfield.text = text;
		}
	}
	
}
