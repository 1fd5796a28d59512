/*
 * Screen for naming and describing a new app. Awake registers input field callbacks that read and
 * write TouristicApp.active. Start registers navigation back to the feed or forward to the apply
 * screen, which performs the save.
 */
using UnityEngine;

public class touristic_app_add : touristic_base
{
    public touristic_app_add()
    {
    }
    
    public override void on_awake()
    {
        base.on_awake();
        
        this.init_awake_events();
    }

    public override void on_start()
    {
        base.on_start();
        
        this.init_events();
        this.init_ui();
    }

    private void init_awake_events()
    {
		EventManager.get_instance().add_callback(
			"on_new_app_name_inputfield_start",
		    (d) => {
                UnityEngine.UI.InputField app_name_inputfield = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
                
                // An empty name is replaced by the default name before the field shows it, so the
                // user starts with a suggested name.
                if(TouristicApp.active != null && TouristicApp.active.name == string.Empty)
                {
                	TouristicApp.active.set_default_name();
                }
				app_name_inputfield.text = TouristicApp.active.name;
		    }
		);
		
		EventManager.get_instance().add_callback(
			"on_new_app_name_inputfield",
		    (d) => {
		        UnityEngine.UI.InputField app_name_inputfield = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
				// Each edit is written straight to the active app in memory; nothing is saved on
				// this screen, touristic_app_add_apply saves it.
				TouristicApp.active.name = app_name_inputfield.text;
		    }
		);
		
		EventManager.get_instance().add_callback(
			"on_new_app_description_inputfield",
		    (d) => {
		        UnityEngine.UI.InputField app_description_inputfield = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
				TouristicApp.active.description = app_description_inputfield.text;
		    }
		);
    }
    
    private void init_events()
    {
		EventManager.get_instance().add_callback(
			"on_back",
		    (d) => {
		        Router.get_instance().navigate("touristic_feed");
		    }
		);
		
	    EventManager.get_instance().add_callback(
			"on_app_add",
			(d) =>
			{
				// Leads to the screen that saves TouristicApp.active as edited here.
				Router.get_instance().navigate("touristic_app_add_apply");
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
