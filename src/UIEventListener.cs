/*
 * Forwards UI callbacks to EventManager, with the GameObject as data, under names built from the
 * object's name: Start adds _start, value changes add _value_change, and the others send the bare
 * name.
 */
using UnityEngine;

public class UIEventListener: MonoBehaviour {
	void Start () {
		EventManager.get_instance().execute(gameObject.name+"_start", gameObject);
	}

	public void on_click() {
		EventManager.get_instance().execute(gameObject.name, gameObject);
	}

	public void on_toggle() {
		EventManager.get_instance().execute(gameObject.name, gameObject);
	}

	public void on_inputfield() {
		EventManager.get_instance().execute(gameObject.name, gameObject);
	}

	public void on_inputfield_value_change() {
		EventManager.get_instance().execute(gameObject.name+"_value_change", gameObject);
	}


}
