/*
 * MonoBehaviour base for scenes that forwards Unity's Awake, Start, Update, OnGUI and
 * OnApplicationQuit to virtual on_* hooks. Subclasses override these hooks and chain them with
 * base calls. Awake obtains the Core singleton, and Start configures the Cardboard component from
 * Core settings. Quitting shuts down the EasyMovieTextureManager.
 */
using UnityEngine;

public class cardboard_base : MonoBehaviour
{
	public Cardboard cardboard;
	public GameObject cardboard_head;
	public GameObject gyro_head;
	public GameObject ekf_head;
	
	void Awake()
    { 
        on_awake();
    }

    void Start()
    { 
        on_start();
    }

    void Update()
    { 
        on_update();
    }
	
    void OnGUI()
    { 
        on_gui();
    }

    void OnApplicationQuit()
    { 
        on_application_quit();
    }
    
    public virtual void on_awake()
    {
        // The result is discarded; the call only makes sure the Core instance is obtained during
        // Awake, before on_start reads its settings.
        Core.get_instance();
    }
    
    public virtual void on_start()
    {
        this.cardboard_init();
    }
    
    public virtual void on_update()
    {
        this.listen_intent();
    }
    
    public virtual void on_application_quit()
    {
        EasyMovieTextureManager.get_instance().on_destroy();
    }

    public virtual void on_gui()
    {
    }
    
    public void cardboard_init()
    {
		if(this.cardboard != null)
		{
            this.cardboard.VRModeEnabled = Core.get_instance().dual_view;
            // Core's flag is forced off when the device lacks support, so the value handed to the
            // cardboard and the one kept in Core agree.
            if(!VRUtils.is_support_distortion_correction())
            {
                Core.get_instance().use_distortion_correction = false;
            }
            this.cardboard.use_distortion_correction = Core.get_instance().use_distortion_correction;
            
            // Rich and RichRollKiller differ only in gyro_roll_killer, and both follow ekf_head.
            // Simple follows gyro_head and leaves gyro_roll_killer untouched. Nothing turns off
            // gyro and sticky screen and clears the target. Any other mode changes nothing here.
            switch(Core.get_instance().headtracking_mode) {
				case VRUtils.VRHeadTrakingMode.Rich: {
                    Core.get_instance().gyro = true;
                    Core.get_instance().gyro_roll_killer = false;
                    this.cardboard_head.GetComponent<CardboardHead>().target = this.ekf_head.transform;
				}
				break;
				case VRUtils.VRHeadTrakingMode.RichRollKiller: {
                    Core.get_instance().gyro = true;
                    Core.get_instance().gyro_roll_killer = true;
                    this.cardboard_head.GetComponent<CardboardHead>().target = this.ekf_head.transform;
				}
				break;
				case VRUtils.VRHeadTrakingMode.Simple: {
                    Core.get_instance().gyro = true;
                    this.cardboard_head.GetComponent<CardboardHead>().target = this.gyro_head.transform;
				}
				break;
				case VRUtils.VRHeadTrakingMode.Nothing: {
                    Core.get_instance().use_sticky_screen = false;
                    Core.get_instance().gyro = false;
                    Core.get_instance().gyro_roll_killer = false;
                    this.cardboard_head.GetComponent<CardboardHead>().target = null;
				}
				break;
			}
			
            // init runs last, after VR mode, distortion correction and head target are set, so it
            // sees the final values.
            this.cardboard.init();
        }
        
        // Screen sleep is disabled even when no Cardboard is assigned.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    
	public void listen_intent()
	{
	}
}
