/*
 * Main viewing scene. On start it resets Core's links and hotspots and places a home focus button
 * 500 units below the origin that executes on_home. It then adds a TextureLoadFromUrl to the
 * Sphere object, pointed at Core's current image URL.
 */
using UnityEngine;

public class touristic_main : touristic_base 
{
    public touristic_main()
    {
    }
    
    public override void on_start()
    {
        base.on_start();
        
        Core.get_instance().reset_link_and_hotspot();
        
        this.init_home();

        this.simple_update();
    }
    
    public override void on_update()
    {
        base.on_update();
    }
    
    void simple_update()
    {
        // url is assigned after AddComponent, so the new component's Awake, which runs inside
        // AddComponent, cannot see it; its Start runs later.
        TextureLoadFromUrl load_script = GameObject.Find("Sphere").AddComponent<TextureLoadFromUrl>();
        load_script.url = Core.get_instance().current_image_url;
    }
    
    void init_home()
    {
        Vector3 home_position = new Vector3(0, -500, 0);

        FocusButtonUtil.create_focus_button(
            home_position,
			(target) =>
            {
				EventManager.get_instance().execute("on_home", null);
			},
            2f,
            100f,
            "Prefabs/FocusButtonTouristicHome",
            false,
            null,
            null,
            false
        );
    }
}
