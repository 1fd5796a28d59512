/*
 * Feedback form. The send callback copies the feedback_text label into Core. If the text is
 * non-empty, it shows the loading icon, hides the button, reports the text to Rollbar at info
 * level and stamps the time. on_update moves to the completed screen once more than 1000 ms have
 * passed since that stamp.
 */
using UnityEngine;


public class touristic_feedback : touristic_base 
{
	private GameObject loading_icon;
	private GameObject on_feedback_send_button;

    private bool send_clicked = false;
    private int send_clicked_time;

    public touristic_feedback()
    {
    }
    
    public override void on_awake()
    {
		base.on_awake();
	}
	
	public override void on_start()
	{
		base.on_start();
		this.init();
	}
	
	public override void on_update()
	{
		base.on_update();

        // Waits on the stamp set at send, e.g. stamped at 5000 ms, the check passes at 6001 ms,
        // when elapsed is 1001.
        if(this.send_clicked && TimeUtils.elapsed_in_milliseconds(this.send_clicked_time) > 1000)
        {
            this.next();
        }
	}
	
	private void init()
	{
		this.init_events();
		this.init_game_objects();
	}
	
	private void init_events()
	{
		EventManager.get_instance().add_callback("on_feedback_send", this.on_feedback_send);
	}
	
	private void init_game_objects()
	{
		this.loading_icon = GameObject.Find("loading");
		this.on_feedback_send_button = GameObject.Find("on_feedback_send");
		
		// The icon stays hidden until a send; the lookups run in Start, so objects named loading
		// and on_feedback_send must exist by then.
		this.loading_icon.SetActive(false);
	}
	
	public void on_feedback_send(System.Object data)
	{
		// Core keeps the text so the completed screen can show it after the level changes.
		Core.get_instance().active_feedback_text = GameObject.Find("feedback_text").GetComponent<UnityEngine.UI.Text>().text;
		
		// Empty text sends nothing and leaves the button visible.
		if(Core.get_instance().active_feedback_text != string.Empty)
		{
			loading_icon.SetActive(true);
			on_feedback_send_button.SetActive(false);

            Rollbar.get_instance().report_message(Core.get_instance().active_feedback_text, "info");

            this.send_clicked = true;
            this.send_clicked_time = TimeUtils.now_in_milliseconds();
		}
	}

    private void next()
    {
		Router.get_instance().navigate("touristic_feedback_completed");
    }
}
