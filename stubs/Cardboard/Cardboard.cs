// Stand-in for the Cardboard VR device SDK: plain components holding the values the app sets
// (VR mode, distortion correction, the head's target, the eyes' layers, the touch-look area);
// nothing is rendered or tracked.
using UnityEngine;

public class Cardboard : MonoBehaviour {
	public bool VRModeEnabled { get; set; }
	public bool use_distortion_correction { get; set; }

	// Applies the settings; with no device there is nothing to apply them to.
	public void init() { }
}

public class CardboardHead : MonoBehaviour {
	public Transform target;
}

public class CardboardEye : MonoBehaviour {
	public static int left_eye_layer_id = 8, right_eye_layer_id = 9;
}

public class CardboardTouchLook : MonoBehaviour {
	public static CardboardTouchLook active;

	// The screen area where touches turn the view; the whole screen until the app narrows it.
	public Rect touch_area;

	void Awake() {
		active = this;
		touch_area = new Rect(0, 0, Screen.width, Screen.height);
	}

	void OnDestroy() {
		if (ReferenceEquals(active, this)) active = null;
	}
}
