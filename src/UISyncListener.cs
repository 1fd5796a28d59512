/*
 * Two-way binding between one widget and a value that EvalUtils reaches by a path taken from the
 * GameObject's name after a cf_ prefix. Start finds the widget components, derives the path,
 * pushes the current value into the UI and registers the listener in a static list. set_from_ui
 * writes the widget state back and, when propagating, refreshes every other registered listener.
 * Objects without the prefix stay invalid and are never registered.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UISyncListener : MonoBehaviour {
	private string body = string.Empty;

	private bool valid;

	private Text text;
	private RawImage rawimage;
	private Toggle toggle;
	private InputField inputfield;
	private Slider slider;


	static List<UISyncListener> active_listeners = new List<UISyncListener>();

	void Start () {
		// Both init steps must come before on_sync_to_value, which needs the components and the
		// valid flag.
		init_ui();
		init();
		on_sync_to_value();
		if(valid) {
			active_listeners.Add(this);
		}

	}

	void OnDestroy () {
		if(valid) {
			active_listeners.Remove(this);	
		}
	}

	void on_sync_to_value() {
		if(!valid) { return; }
		object value = EvalUtils.get(body);
		if(value != null) {
			set_to_ui(value);
		}
	}

	public void on_sync_from_ui() {
		if(!valid) { return; }
		set_from_ui();
	}

	void init() {
		if(gameObject.name.StartsWith("cf_")) {
			// For example, cf_score gives the path score.
			body = gameObject.name.Replace("cf_", string.Empty);
			valid = true;
		}
	}

	void init_ui() {
		text = GetComponent<Text>();
		rawimage = GetComponent<RawImage>();

		toggle = GetComponent<Toggle>();
		inputfield = GetComponent<InputField>();
		slider = GetComponent<Slider>();
	}

	void set_to_ui(object value) {
		string result = string.Empty;

		// Floats show two decimals, e.g. 3.14159 becomes 3.14; other values use ToString.
		if(value.GetType().Name == "Single") {
			result = ((float)value).ToString("0.00");
		} else {
			result = value.ToString();
		}


		if(text != null) {
			text.text = result;
		}

		if(rawimage != null) {
			if(result.Contains("://")) {
				rawimage.load_from_url(result);
			} else {
				rawimage.texture = Resources.Load(value.ToString()) as Texture2D;
			}
		}

		if(toggle != null) {
			// The toggle needs a bool value and the slider a float; any other type makes the cast
			// throw.
			toggle.isOn = (bool)value;
		}

		if(inputfield != null) {
			inputfield.text = result;
		}

		if(slider != null) {
			slider.value = (float)value;
		}
	}


	void set_from_ui(bool propagate = true) {
		if(toggle != null) {
			EvalUtils.set(body, toggle.isOn);
		}

		if(inputfield != null) {
			EvalUtils.set(body, inputfield.text);
		}

		if(slider != null) {
			EvalUtils.set(body, slider.value);
		}

		if(propagate) {
			propergate();
		}
	}

	void propergate() {
		foreach(UISyncListener listener in active_listeners) {
			// Skips itself because its own state is already in the data.
			if(listener != this) {
				listener.on_sync_to_value();
			}
		}

		EventManager.get_instance().execute("on_propergate", null);
	}

	/// <summary>
	/// Writes every active widget's current state back into the data, then refreshes them all, so
	/// no widget is refreshed over before it has written.
	/// </summary>
	public static void refill() {
		foreach(UISyncListener listener in active_listeners) {
			listener.set_from_ui(false);
		}
		foreach(UISyncListener listener in active_listeners) {
			listener.on_sync_to_value();
		}
		EventManager.get_instance().execute("on_propergate", null);
	}

}
