/*
 * Base for items placed on a panorama at x and y. All of them share one static dirty flag, which
 * starts true; open, close and set_dirty raise it and clean_dirty lowers it.
 */
using UnityEngine;
using Parse;

public class TouristicPlaceable : ParseModel {

	public ParseObject app;
	public ParseObject panorama;
	public float x;
	public float y;
	protected bool opened = false;

	public TouristicPlaceable () {	}

	protected static bool dirty = true;
	public static bool is_dirty () {
		return dirty;
	}
	public static void set_dirty () {
		dirty = true;
	}
	public static void clean_dirty () {
		dirty = false;
	}

	public void open () {
		opened = true;
		set_dirty ();
	}

	public void close () {
		opened = false;
		set_dirty ();
	}

	public virtual void delete () {
		DeleteAsync ().ContinueWith ((t) => {
			Debug.Log ("deleted");
		});
	}
}
