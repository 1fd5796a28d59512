/*
 * Edit screen for the active app. Awake registers callbacks that fill the name and description
 * fields from TouristicApp.active and write changes back. Start registers navigation, lists the
 * app's panoramas and asks the app to feed, logging when that completes. Choosing a panorama makes
 * it TouristicPanorama.active before the scene editor opens.
 */
using UnityEngine;
using System.Linq;

public class touristic_app_edit : touristic_base
{
    public touristic_app_edit()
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
        
        // The panorama list is built in init_ui before this call, so it reflects the panoramas
        // present at start; the completion only logs.
        TouristicApp.active.feed(
            ()=>
            {
                Debug.Log("feed updated");
            }
        );
    }
    
    private void init_awake_events()
    {
		EventManager.get_instance().add_callback(
			"on_app_name_inputfield_start",
		    (d) => {
                UnityEngine.UI.InputField app_name_inputfield = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
				// Fills the field from the current app so editing starts from the stored value.
				app_name_inputfield.text = TouristicApp.active.name;
		    }
		);
		
		EventManager.get_instance().add_callback(
			"on_app_name_inputfield",
		    (d) => {
		        UnityEngine.UI.InputField app_name_inputfield = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
				// Each edit saves right away; the result is only logged.
				TouristicApp.active.name = app_name_inputfield.text;
                
                TouristicApp.active.SaveAsync().ContinueWith(t => {
                    // Task.Exception is null for a cancelled task, so a cancel logs "name not
                    // saved " with nothing after it.
                    Debug.Log(t.IsFaulted || t.IsCanceled ? "name not saved " + t.Exception : "name saved");
                });
		    }
		);
		
		EventManager.get_instance().add_callback(
			"on_app_description_inputfield_start",
		    (d) => {
		        UnityEngine.UI.InputField app_description_inputfield = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
				app_description_inputfield.text = TouristicApp.active.description;
		    }
		);
		
		EventManager.get_instance().add_callback(
			"on_app_description_inputfield",
		    (d) => {
		        UnityEngine.UI.InputField app_description_inputfield = (d as GameObject).GetComponent<UnityEngine.UI.InputField>();
				TouristicApp.active.description = app_description_inputfield.text;
                
                // Works like the name save: one SaveAsync per change, outcome only logged.
                TouristicApp.active.SaveAsync().ContinueWith(t => {
                    Debug.Log(t.IsFaulted || t.IsCanceled ? "description not saved " + t.Exception : "description saved");
                });
		    }
		);
    }
    
    private void init_events()
    {
		EventManager.get_instance().add_callback(
			"on_back",
		    (d) => {
		        // Back leads to the dashboard, not to the previous history entry.
		        Router.get_instance().navigate("touristic_dashboard");
		    }
		);
		
	    EventManager.get_instance().add_callback(
			"on_panorama_add",
			(d) =>
			{
				Router.get_instance().navigate("touristic_panorama_select_chooser");
			});

	    EventManager.get_instance().add_callback(
			"on_panorama_edit",
			(d) =>
			{
                // The tapped list item's GameObject carries its panorama; it is made active before
                // the scene editor loads so that screen can read TouristicPanorama.active.
                TouristicPanorama.active = (d as GameObject).GetInstance<TouristicPanorama>();
				Router.get_instance().navigate("touristic_scene_edit");
			});
    }

    private void init_ui()
    {
        // Requires a scene object named panorama_list carrying a uGUIListGeneric.
        uGUIListGeneric ui_list = GameObject.Find("panorama_list").GetComponent<uGUIListGeneric>();
        
        // Only panoramas whose app matches the active app through Is are added, in the order of
        // TouristicPanorama.instances.
        foreach(var panorama in TouristicPanorama.instances.Where(p => p.app.Is(TouristicApp.active)))
        {
            ui_list.add_child(panorama);
        }
    }
    
    public override void on_update()
    {
        base.on_update();
    }
}
