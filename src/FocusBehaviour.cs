using UnityEngine;
using System;

/// <summary>
/// Gaze button: focus is true while the viewer's head looks at it, within its size. Once it has
/// been looked at for seconds without a break, action runs once with its GameObject; looking away
/// starts over.
/// </summary>
public class FocusBehaviour : MonoBehaviour {

	public bool focus = false;
	public float seconds = 2f;
	public float size = 100f;
	public Action<GameObject> action;

	private GameObject head;
	private int focus_start_time;
	private bool done = false;

	void Update () {
		bool was_focus = focus;
		focus = is_looked_at ();
		if ( !focus ) {
			done = false;
			return;
		}
		if ( !was_focus ) focus_start_time = TimeUtils.now_in_milliseconds ();
		if ( !done && TimeUtils.elapsed_in_milliseconds (focus_start_time) >= seconds * 1000f ) {
			done = true;
			if ( action != null ) action (gameObject);
		}
	}

	/// <summary>
	/// Looked at when the angle between the head's forward and the way to the button is less than
	/// the angle half its size takes at that distance. Without a "Head" the viewer looks forward
	/// from the origin.
	/// </summary>
	private bool is_looked_at () {
		if ( head == null ) head = GameObject.Find ("Head");
		Vector3 eye = head == null ? Vector3.zero : head.transform.position;
		Vector3 forward = head == null ? Vector3.forward : head.transform.forward;
		Vector3 to_button = transform.position - eye;
		float distance = to_button.magnitude;
		if ( distance <= 0f ) return false;
		float limit = (float)(Math.Atan2 (size * 0.5, distance) * 180.0 / Math.PI);
		return Vector3.Angle (forward, to_button) < limit;
	}
}
