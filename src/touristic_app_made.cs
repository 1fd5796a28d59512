/*
 * Screen shown after an app is made. Start registers one callback that opens the preview start
 * screen and one that opens the edit apply screen.
 */
using UnityEngine;

public class touristic_app_made : touristic_base
{
    public touristic_app_made()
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
        EventManager.get_instance().add_callback(
			"on_app_preview",
			(d) =>
			{
				Router.get_instance().navigate("touristic_app_preview_start");
			});

        EventManager.get_instance().add_callback(
			"on_app_edit",
			(d) =>
			{
				Router.get_instance().navigate("touristic_app_edit_apply");
			});
    }

    private void init_ui()
    {
    }
    
    public override void on_update()
    {
        base.on_update();
    }
}
