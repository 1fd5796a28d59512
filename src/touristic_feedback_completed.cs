/*
 * Shows the feedback just sent: on start it writes Core's active_feedback_text, stored by the
 * feedback screen, into the feedback_result_text label.
 */
using UnityEngine;

public class touristic_feedback_completed : touristic_base
{
    public touristic_feedback_completed()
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
	
	private void init()
	{
		this.init_text();
	}
	
	private void init_text()
	{
		GameObject.Find("feedback_result_text").GetComponent<UnityEngine.UI.Text>().text = Core.get_instance().active_feedback_text;
	}
}
