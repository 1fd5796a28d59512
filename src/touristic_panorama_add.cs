/*
 * Panorama add screen: on start it registers a confirm callback that navigates to
 * touristic_panorama_add_apply. init_ui and on_update add nothing beyond the base update.
 */
using UnityEngine;

public class touristic_panorama_add : touristic_base
{
    public touristic_panorama_add()
    {
    }
    
    public override void on_start()
    {
        this.init_events();
        this.init_ui();
    }

    private void init_events()
    {
        EventManager.get_instance().add_callback(
			"on_panorama_add_confirm",
			(d) =>
			{
				Router.get_instance().navigate("touristic_panorama_add_apply");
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
