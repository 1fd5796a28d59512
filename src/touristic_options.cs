/*
 * Options screen backed by Core. Awake registers callbacks for play, field of view steps,
 * distortion correction, sticky screen and three head tracking buttons, and Start initializes
 * advertising and the fov label. Each *_start callback copies a Core value into its control, and
 * each action callback writes the control's state or a fixed value back into Core. The head
 * tracking buttons act as one group: after any choice, only the selected mode's button image is
 * shown.
 */
using UnityEngine;

public class touristic_options : parse_base
{
    public touristic_options()
    {
    }
    
    public override void on_awake()
    {
        base.on_awake();
        
        this.init_events();
    }
    
    public override void on_start()
    {
        base.on_start();
        
        this.init();
    }
    
    void init()
    {
        Core.get_instance().init_advertisement();
        
        this.init_text();
    }
    
    private void init_events()
    {
        EventManager.get_instance().add_callback(
			"on_play",
			(data) =>
			{
				// Settings are saved through Core before the level changes to the advertisement
				// screen.
				Core.get_instance().save_storable();
				
				Router.get_instance().navigate("touristic_advertisement");
			}
		);
		
        // The four fov callbacks pass steps of -10, -1, +1 and +10 to Core and then refresh the
        // label so it matches the new value.
        EventManager.get_instance().add_callback(
			"on_fov_minus_10",
            (data) =>
            {
                Core.get_instance().update_fov(-10f);

                this.update_fov_text();
            }
        );
		
        EventManager.get_instance().add_callback(
			"on_fov_minus_1",
            (data) =>
            {
                Core.get_instance().update_fov(-1f);

                this.update_fov_text();
            }
        );

        EventManager.get_instance().add_callback(
			"on_fov_plus_1",
            (data) =>
            {
                Core.get_instance().update_fov(1f);

                this.update_fov_text();
            }
        );
        
        EventManager.get_instance().add_callback(
			"on_fov_plus_10",
            (data) =>
            {
                Core.get_instance().update_fov(10f);

                this.update_fov_text();
            }
        );

        EventManager.get_instance().add_callback(
			"on_distotion_correction",
            (data) =>
            {
                // data is the control's GameObject; without a Toggle, Core is left unchanged and
                // only the current value is logged.
                GameObject button = data as GameObject;
                
                UnityEngine.UI.Toggle toggle = button.GetComponent<UnityEngine.UI.Toggle>();
                if(toggle != null) {
                    Core.get_instance().use_distortion_correction = toggle.isOn;
                }
                Debug.Log("use_distortion_correction:" + Core.get_instance().use_distortion_correction);
            }
        );
        
        // The start variant runs the other way, setting the toggle from Core so the control opens
        // showing the stored value.
        EventManager.get_instance().add_callback(
			"on_distotion_correction_start",
            (data) =>
            {
                GameObject button = data as GameObject;
                
                UnityEngine.UI.Toggle toggle = button.GetComponent<UnityEngine.UI.Toggle>();
                if(toggle != null) {
                    toggle.isOn = Core.get_instance().use_distortion_correction;
                }
            }
        );
        
        // Sticky screen follows the same pattern as distortion correction: the action writes the
        // toggle into Core, the start variant copies Core into the toggle.
        EventManager.get_instance().add_callback(
			"on_sticky_screen",
            (data) =>
            {
                GameObject button = data as GameObject;

                UnityEngine.UI.Toggle toggle = button.GetComponent<UnityEngine.UI.Toggle>();
                if(toggle != null) {
                    Core.get_instance().use_sticky_screen = toggle.isOn;
                }

                Debug.Log("use_sticky_screen:" + Core.get_instance().use_sticky_screen);
            }
        );
        EventManager.get_instance().add_callback(
			"on_sticky_screen_start",
            (data) =>
            {
                GameObject button = data as GameObject;

                UnityEngine.UI.Toggle toggle = button.GetComponent<UnityEngine.UI.Toggle>();
                if(toggle != null) {
                    toggle.isOn = Core.get_instance().use_sticky_screen;
                }
            }
        );
        
        EventManager.get_instance().add_callback(
			"on_head_track_rich",
            (data) =>
            {
                // After the mode changes, all three buttons are refreshed so exactly one shows its
                // image.
                Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Rich;
                this.sync_headtracking_mode();
            }
        );
        // The start handlers are named methods so sync_headtracking_mode can call them again for
        // each button.
        EventManager.get_instance().add_callback(
			"on_head_track_rich_start",
            this.on_head_track_rich_start
        );
        
        EventManager.get_instance().add_callback(
			"on_head_track_simple",
            (data) =>
            {
                Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Simple;
                this.sync_headtracking_mode();
            }
        );
        EventManager.get_instance().add_callback(
			"on_head_track_simple_start",
            this.on_head_track_simple_start
        );
        
        EventManager.get_instance().add_callback(
			"on_head_track_nothing",
            (data) =>
            {
                Core.get_instance().headtracking_mode = VRUtils.VRHeadTrakingMode.Nothing;
                this.sync_headtracking_mode();
            }
        );
        EventManager.get_instance().add_callback(
			"on_head_track_nothing_start",
            this.on_head_track_nothing_start
        );
    }
    
    // texts
    UnityEngine.UI.Text fov_text;
    
    void init_text()
    {
        // Requires a scene object named fov_text with a Text component.
        this.fov_text = GameObject.Find("fov_text").GetComponent<UnityEngine.UI.Text>();
        
        this.update_fov_text();
    }
    
    void update_fov_text()
    {
        // The check lets fov callbacks registered in Awake run before init_text has found the
        // label in Start.
        if(this.fov_text != null) {
            // The label shows 180 minus Core's fov, e.g. a fov of 60 displays "120".
            this.fov_text.text = (180 - Core.get_instance().fov).ToString();
        }
    }
    
    private void on_head_track_rich_start(System.Object data)
    {
        GameObject button = data as GameObject;
        UnityEngine.UI.Button button_ui = button.GetComponent<UnityEngine.UI.Button>();
        if(button_ui != null) {
            // The image is enabled only when this button's mode is the current one, e.g. with
            // Simple selected only the simple button shows its image.
            button_ui.image.enabled = ( Core.get_instance().headtracking_mode == VRUtils.VRHeadTrakingMode.Rich );
        }
    }
    
    private void on_head_track_simple_start(System.Object data)
    {
        GameObject button = data as GameObject;
        UnityEngine.UI.Button button_ui = button.GetComponent<UnityEngine.UI.Button>();
        if(button_ui != null) {
            button_ui.image.enabled = ( Core.get_instance().headtracking_mode == VRUtils.VRHeadTrakingMode.Simple );
        }
    }

    private void on_head_track_nothing_start(System.Object data)
    {
        GameObject button = data as GameObject;
        UnityEngine.UI.Button button_ui = button.GetComponent<UnityEngine.UI.Button>();
        if(button_ui != null) {
            button_ui.image.enabled = ( Core.get_instance().headtracking_mode == VRUtils.VRHeadTrakingMode.Nothing );
        }
    }
    
    /// <summary>
    /// Looks the buttons up by the same names used as their event keys and reapplies each start
    /// handler.
    /// </summary>
    public void sync_headtracking_mode()
    {
        this.on_head_track_rich_start(GameObject.Find("on_head_track_rich"));
        this.on_head_track_simple_start(GameObject.Find("on_head_track_simple"));
        this.on_head_track_nothing_start(GameObject.Find("on_head_track_nothing"));
    }
}
