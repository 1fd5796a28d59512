using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System.Collections.Generic;

/// <summary>
/// App-wide state: the stored user data, the viewer settings and the theme.
/// </summary>
public class Core {

	private static Core instance = null;

	public CoreStorable storable;

	// viewer settings, back to their defaults with reset_settings
	public VRUtils.VRHeadTrakingMode headtracking_mode;
	public bool dual_view;
	public bool use_distortion_correction;
	public bool use_sticky_screen;
	public bool gyro;
	public bool gyro_roll_killer;
	public float fov;

	public VRUtils.VRType active_player_mode = VRUtils.VRType.Spherical;
	public string current_image_url = string.Empty;
	public string active_feedback_text = string.Empty;
	public string overlay_text = string.Empty;

	public Dictionary<string, Color> colors = new Dictionary<string, Color>();
	public Dictionary<string, Color> text_colors = new Dictionary<string, Color>();
	public Dictionary<string, Font> fonts = new Dictionary<string, Font>();

	public InterstitialAd interstitial = null;

	private Core()
	{
		storable = CoreStorable.load();
		reset_settings();
	}

	public static Core get_instance()
	{
		if(instance == null){
			instance = new Core();
		}
		return instance;
	}

	public void save_storable()
	{
		storable.save();
	}

	public void reset_settings()
	{
		headtracking_mode = VRUtils.VRHeadTrakingMode.Rich;
		dual_view = true;
		use_distortion_correction = true;
		use_sticky_screen = true;
		gyro = true;
		gyro_roll_killer = false;
		fov = 60f;
	}

	/// <summary>
	/// Keeps the field of view between 1 and 179 degrees.
	/// </summary>
	public void update_fov(float delta)
	{
		fov = System.Math.Max(1f, System.Math.Min(179f, fov + delta));
	}

	/// <summary>
	/// Keeps the text and shows it on the "overlay_text" object when the scene has one.
	/// </summary>
	public void set_overlay_text(string text)
	{
		overlay_text = text;
		GameObject go = GameObject.Find("overlay_text");
		if(go != null){
			Text ui = go.GetComponent<Text>();
			if(ui != null){
				ui.text = text;
			}
		}
	}

	public void reset_link_and_hotspot()
	{
		foreach(var link in TouristicLink.instances){
			link.close();
		}
		foreach(var hotspot in TouristicHotspot.instances){
			hotspot.close();
		}
	}

	/// <summary>
	/// Loads the interstitial that the scene "touristic_advertisement" shows.
	/// </summary>
	public void init_advertisement()
	{
		if(interstitial != null){
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}
}
