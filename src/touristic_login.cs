/*
 * Runs login as a chain polled in on_update. Start begins a Facebook login through ParseUtils.
 * Once that completes, the user is updated from the integrated account, and then the Facebook
 * profile picture is fetched. When all three are done, the on_home event is executed.
 */
using UnityEngine;

public class touristic_login : touristic_base
{
    public touristic_login()
    {
    }
    
    public override void on_start()
    {
        base.on_start();
        
        ParseUtils.get_instance().login_with_facebook(
            ()=>
            {
                this.login_completed = true;
            },
            (e)=> {
				// A failed login is only logged; login_completed stays false, so on_update never
				// moves on.
				Debug.Log("on_failed " + e);
			});
    }
    
    /// <summary>
    /// The completed flags are set from callbacks and read each frame; the started flags make sure
    /// each request is sent only once.
    /// </summary>
    private bool login_completed = false;
    private bool update_completed = false;
    private bool update_started = false;
    private bool picture_completed = false;
    private bool picture_started = false;
    
    public override void on_update()
    {
        base.on_update();
        
        if(this.login_completed)
        {
            if(this.update_completed)
            {
                if(this.picture_completed)
                {
                    EventManager.get_instance().execute("on_home", null);
                }
                else
                {
                    if(!this.picture_started)
                    {
                        this.picture_started = true;
                        
                        // Uses the Facebook SDK's current user id, available once login has
                        // completed.
                        FacebookUtils.get_instance().picture(
                            FB.UserId,
                            ()=>
                            {
                                this.picture_completed = true;
                            });
                    }
                }
            }
            else
            {
                if(!this.update_started)
                {
                    this.update_started = true;
                    ParseUtils.get_instance().update_user_by_integrated_user(
                        ()=>
                        {
                            this.update_completed = true;
                        },
                        (e)=> {
						// A failed update is only logged; update_completed stays false and the
						// picture is never requested.
						Debug.Log("on_failed " + e);
			});
                }
            }
        }
    }
}
