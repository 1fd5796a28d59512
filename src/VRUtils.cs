using UnityEngine;

/// <summary>
/// Head tracking and screen layout modes of the viewer, and what the device supports.
/// </summary>
public class VRUtils {

	public enum VRHeadTrakingMode {
		Rich,
		RichRollKiller,
		Simple,
		Nothing
	}

	public enum VRType {
		Single,
		Single180,
		LeftRight,
		TopBottom,
		Spherical,
		LeftRight180
	}

	/// <summary>
	/// Distortion correction renders each eye into a texture first, so it needs render textures.
	/// </summary>
	public static bool is_support_distortion_correction () {
		return SystemInfo.supportsRenderTextures;
	}
}
