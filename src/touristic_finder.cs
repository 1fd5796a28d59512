/*
 * Runs a file browser screen that lists image files and folders in finder_list and lets the user
 * mark files for upload. On start it restores the shared browse path from stored settings, creates
 * a file_finder filtered to png, jpg and jpeg, registers the list item callbacks, and then fills
 * the list. Tapping a directory row runs find on it and rebuilds the list through update_ui. Each
 * file row's toggle adds its path to, or removes it from, TouristicFinder's active path set, and
 * later upload screens read that set.
 */
using UnityEngine;

public class touristic_finder : touristic_base
{
	// attributes
	file_finder f;
	uGUIListGeneric panorama_finder_list;

	// operations
	public override void on_start()
	{
		base.on_start ();
		// current_path is static and shared, so it is restored from storage before f is created
		// and listed.
		file_finder.current_path = Core.get_instance ().storable.current_finder_path;
		f = new file_finder ("png,jpg,jpeg");
		init_events ();
		init_ui ();
	}

	/// <summary>
	/// Virtual so subclass finders can call this base version and then register their own upload
	/// and back events.
	/// </summary>
	protected virtual void init_events()
	{
		EventManager.get_instance().add_callback("on_finder_item_do_start",(object d) => {
			var ti = (d as GameObject).GetInstance<TouristicFinder>();
			// Together with the toggle start handler, each row keeps only one control: directories
			// keep the open action and files keep the toggle.
			if (!ti.is_directory) {
				(d as GameObject).SetActive(false);
			}
		});
		EventManager.get_instance().add_callback("on_finder_item_do",(object d) => {
			var ti = (d as GameObject).GetInstance<TouristicFinder>();
			if(ti.is_directory)
			{
				f.find(ti.path);
				update_ui();			
			}
		});
		EventManager.get_instance().add_callback("on_finder_item_toggle_start",(object d) => {
			var ti = (d as GameObject).GetInstance<TouristicFinder>();
			var toggle = (d as GameObject).GetComponent<UnityEngine.UI.Toggle>();
			if(ti.is_directory)
			{
				(d as GameObject).SetActive(false);
			}else{
				// The toggle takes its state from the active set, so checked files stay checked
				// when the user leaves a folder and comes back to it.
				toggle.isOn = TouristicFinder.is_active(ti.path);		
			}
		});
		EventManager.get_instance().add_callback("on_finder_item_toggle",(object d) => {
			var ti = (d as GameObject).GetInstance<TouristicFinder>();
			var toggle = (d as GameObject).GetComponent<UnityEngine.UI.Toggle>();
			if(toggle.isOn)
			{
				TouristicFinder.add_active(ti.path);
			}else{
				TouristicFinder.remove_active(ti.path);
			}
		});
	}

	void init_ui()
	{
		panorama_finder_list = GameObject.Find("finder_list").GetComponent<uGUIListGeneric>();
		TouristicFinder.init ();
		update_ui ();
	}

	void update_ui()
	{
		// Both the widgets and the static instance list are cleared first, so entries from the
		// previous folder are not added again.
		panorama_finder_list.clear_children ();
		TouristicFinder.instances.Clear ();
		// The up entry is added first so it sits at the top, ahead of files and then directories.
		TouristicFinder.add_up (file_finder.current_path);
		foreach(string file in f.files)
		{
			TouristicFinder.add_file(file);	
		}
		foreach(string directory in f.directories)
		{
			TouristicFinder.add_directory(directory);
		}
		foreach(TouristicFinder ti in TouristicFinder.instances)
		{
			panorama_finder_list.add_child(ti);
		}
	}
}
