/*
 * On start this screen sets both outcome levels to touristic_app_edit. When ParseUtils is
 * initialized, apply marks the status Success without saving anything.
 */
using UnityEngine;

public class touristic_app_edit_apply : touristic_base
{
    public touristic_app_edit_apply()
    {
    }

    public override void on_start()
    {
        base.on_start();
        
		this.on_success_level = "touristic_app_edit";
		this.on_failure_level = "touristic_app_edit";
        
        if(ParseUtils.get_instance().is_initialized()) {
            this.apply();
        }
    }
    
    public void apply()
    {
        this.status = parse_base.ParseStatus.Success;
    }
}
