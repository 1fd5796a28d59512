/*
 * Lets the user pick a playback mode. Each play callback sets Core's head tracking mode and
 * dual_view, and play then makes the active app's root panorama active and opens the VR preview
 * scene.
 */
using UnityEngine;
using System.Linq;

public class touristic_app_preview_start : touristic_base
{
    public touristic_app_preview_start()
    {
    }

    public override void on_start()
    {
        base.on_start();

        this.init_events();
		this.init_ui();
    }

    private void init_events()
    {
        // VR uses Rich tracking with dual view, single gyro uses Rich with one view, and single
        // touch uses Nothing with one view; Core keeps these for the cardboard setup that reads
        // them.
        EventManager.get_instance().add_callback(
			"on_app_play_vr",
			(d) =>
			{
                Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Rich;
                Core.get_instance().dual_view = true;
                
                this.play();
			});
        
        EventManager.get_instance().add_callback(
			"on_app_play_single_gyro",
			(d) =>
			{
                Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Rich;
                Core.get_instance().dual_view = false;
                
                this.play();
			});

        EventManager.get_instance().add_callback(
			"on_app_play_single_touch",
			(d) =>
			{
                Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Nothing;
                Core.get_instance().dual_view = false;
                
                this.play();
			});
			

        EventManager.get_instance().add_callback(
			"on_back",
			(d) =>
			{
				// Back goes to the dashboard rather than through the router history.
				Router.get_instance().navigate("touristic_dashboard");
			});
    }

    private void init_ui()
    {
    }
    
    void play()
    {
        // FirstOrDefault yields null when no panorama matches the root panorama, so active may
        // become null.
        TouristicPanorama.active = TouristicPanorama.instances.FirstOrDefault(p => p.Is(TouristicApp.active.root_panorama));
        Router.get_instance().navigate("touristic_scene_preview_vr");
    }
}
