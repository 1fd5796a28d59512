/*
 * Lists every cached panorama in panorama_list. Adding one goes to the source chooser. Selecting
 * one makes it TouristicPanorama.active and goes to touristic_panorama_edit_apply, which syncs
 * data before the scene editor opens.
 */
using UnityEngine;

public class touristic_panorama_edit : touristic_base
{
	// operations
	public override void on_start()
	{
		base.on_start();
		init_events ();
		init_ui ();
	}

	void init_events()
	{
		EventManager.get_instance().add_callback("on_panorama_add",(object d) => {
			Router.get_instance().navigate("touristic_panorama_select_chooser");
		});
		EventManager.get_instance().add_callback("on_panorama_select",(object d) => {
			TouristicPanorama tp = (d as GameObject).GetInstance<TouristicPanorama>();
			// Set before navigating so the following screens read the chosen panorama.
			TouristicPanorama.active = tp;
			Debug.Log("TouristicPanorama:" + tp);
			Debug.Log("TouristicPanorama.active:" + TouristicPanorama.active);
			Router.get_instance().navigate("touristic_panorama_edit_apply");
		});
	}

	void init_ui()
	{
		uGUIListGeneric panorama_list = GameObject.Find("panorama_list").GetComponent<uGUIListGeneric>();
		foreach(TouristicPanorama tp in TouristicPanorama.instances)
		{
			panorama_list.add_child(tp);
		}
	}

	public override void on_update()
	{
		base.on_update ();
	}
}
