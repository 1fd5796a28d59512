using UnityEngine;
using System;

/// <summary>
/// Maps panorama coordinates to points around the viewer and back. u runs once around the viewer
/// (0 straight ahead, 0.25 to the right); v runs from straight up (0) through the horizon (0.5) to
/// straight down (1). Pixel positions are these fractions of a 4096-wide image.
/// </summary>
public class CardboardUtils {

	public static Vector3 uv_to_spherical (float radius, float u, float v) {
		double yaw = u * 2.0 * Math.PI;
		double elevation = (0.5 - v) * Math.PI;
		return new Vector3 (
			(float)(radius * Math.Cos (elevation) * Math.Sin (yaw)),
			(float)(radius * Math.Sin (elevation)),
			(float)(radius * Math.Cos (elevation) * Math.Cos (yaw))
		);
	}

	/// <summary>
	/// Takes the adjusted yaw (0..360, to the right) and pitch (-90 up .. 90 down) of a head rotation.
	/// </summary>
	public static Vector2 angle_to_uv (float yaw, float pitch) {
		return new Vector2 (yaw / 360f, (pitch + 90f) / 180f);
	}
}

public static class QuaternionExtension {

	public static float getYaw (this Quaternion q) {
		return q.eulerAngles.y;
	}

	/// <summary>
	/// Unity's pitch: positive looking down, 270..360 looking up.
	/// </summary>
	public static float getPitch (this Quaternion q) {
		return q.eulerAngles.x;
	}

	public static float getYawAdjusted (this Quaternion q) {
		float yaw = q.getYaw () % 360f;
		return yaw < 0f ? yaw + 360f : yaw;
	}

	public static float getPitchAdjusted (this Quaternion q) {
		float pitch = q.getPitch () % 360f;
		if ( pitch > 180f ) pitch -= 360f;
		if ( pitch < -180f ) pitch += 360f;
		return pitch;
	}
}
