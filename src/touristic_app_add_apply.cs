/*
 * On start this screen saves the active app to Parse, but only if ParseUtils is initialized. A
 * failure sets status to Failure. A success refreshes the app list and then runs
 * tutorial_sequence. Both outcome levels are set to the same dashboard apply level.
 */
using UnityEngine;

public class touristic_app_add_apply : touristic_base
{
    public touristic_app_add_apply()
    {
    }

    public override void on_start()
    {
        base.on_start();
        
        this.on_success_level = "touristic_dashboard_apply";
		this.on_failure_level = "touristic_dashboard_apply";
        
        // When Parse is not initialized, apply is not called here and nothing is saved on start.
        if(ParseUtils.get_instance().is_initialized()) {
            this.apply();
        }
    }
    
    public void apply()
    {
        // Captured in a local so the continuation logs the ObjectId of the same object that was
        // saved.
        var app = TouristicApp.active;
        app.SaveAsync().ContinueWith(t => {
            if (t.IsFaulted || t.IsCanceled) {
                Debug.Log("Failure " + t.Exception);
                
                this.status = parse_base.ParseStatus.Failure;
            } else {
                Debug.Log("Success");
                
                Debug.Log("app.parse_object.ObjectId:" + app.parse_object.ObjectId);
                // The tutorial sequence starts only after the app list refresh calls back.
                this.sync_app_list(()=>{
                    this.tutorial_sequence();
                });
            }
        });
    }
}
