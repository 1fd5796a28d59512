/*
 * Lists every cached TouristicInformation in information_list. Adding an item navigates to the
 * information finder. Selecting an item only stores it as the static active information for other
 * screens, with no navigation.
 */
using UnityEngine;

public class touristic_information_edit : touristic_base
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
		EventManager.get_instance().add_callback("on_information_add",(object d) => {
			Router.get_instance().navigate("touristic_information_finder");
		});
		EventManager.get_instance().add_callback("on_information_select",(object d) => {
			TouristicInformation.active = (d as GameObject).GetInstance<TouristicInformation>();
		});
	}

	void init_ui()
	{
		uGUIListGeneric information_list = GameObject.Find("information_list").GetComponent<uGUIListGeneric>();
		Debug.Log ("TouristicInformation.instances.Count: " + TouristicInformation.instances.Count);
		foreach(TouristicInformation ti in TouristicInformation.instances)
		{
			information_list.add_child(ti);
		}
	}

	public override void on_update()
	{
		base.on_update ();
	}
}
