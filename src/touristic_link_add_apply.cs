/*
 * Saves a link from the active panorama to another panorama by spawning a short-lived object under
 * the Canvas. add creates the object and stores the target panorama and its x and y values.
 * on_start shows the loading indicator and saves a TouristicLink built from the active app, the
 * active panorama and to_panorama. On success it syncs the link list, and on_finish destroys the
 * object so each call to add leaves nothing behind.
 */
using UnityEngine;

public class touristic_link_add_apply : touristic_base
{
	// attributes
	public TouristicPanorama to_panorama;
	public float x;
	public float y;

	// operations
	public static void add(TouristicPanorama to_panorama, float x, float y)
	{
		GameObject canvas = GameObject.Find ("Canvas");
		GameObject go = new GameObject ("touristic_link_add_apply");
		var ta = go.AddComponent<touristic_link_add_apply> ();
		ta.to_panorama = to_panorama;
		ta.x = x;
		ta.y = y;
		// The object is parented to the Canvas and its local transform is then reset, which places
		// it at the canvas origin without any inherited offset.
		go.transform.parent = canvas.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
	}

	public override void on_start()
	{
		base.on_start ();
		add_loading ();
		if(ParseUtils.get_instance().is_initialized())
		{
			apply();
		}
	}

	public override void on_finish()
	{
		Debug.Log ("on_finsih");
		base.on_finish ();
		Destroy (gameObject);
	}

	public void apply()
	{					
		var data = new TouristicLink(TouristicApp.active.parse_object, TouristicPanorama.active.parse_object, to_panorama.parse_object, x, y);
		data.SaveAsync().ContinueWith(t => {
			if (t.IsFaulted || t.IsCanceled) {
				Debug.Log("Failure " + t.Exception);
				status = parse_base.ParseStatus.Failure;
			} else {		
				
				Debug.Log("Success");
				// Half progress marks the link as saved; the link list sync is still to come.
				progress = 0.5f;
				sync_link_list();
			}
		});
	}
}
