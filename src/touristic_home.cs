/*
 * Home screen whose only work is to reset Core's settings each time it starts.
 */
using UnityEngine;


public class touristic_home : touristic_base 
{
    public touristic_home()
    {
    }
    
    public override void on_start()
    {
        base.on_start();

        Core.get_instance().reset_settings();
    }
}
