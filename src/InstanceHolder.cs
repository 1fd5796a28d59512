using UnityEngine;
using System.Reflection;

/// <summary>
/// Holds the model a GameObject shows. While fill_ui, the GameObject is filled each frame from the
/// model's UI object (get_ui_instance() where the model has one, else the model itself); a new
/// holder draws it once even when another row has already cleared its dirty flag.
/// </summary>
public class InstanceHolder : MonoBehaviour {

	public object instance;
	public bool fill_ui;
	private bool drawn;

	void Update()
	{
		if(!fill_ui || instance == null){
			return;
		}
		MethodInfo get_ui = instance.GetType().GetMethod("get_ui_instance", new System.Type[0]);
		object ui = get_ui != null ? get_ui.Invoke(instance, null) : instance;
		if(ui != null){
			if(!drawn && ui is InstanceUI){
				(ui as InstanceUI).set_dirty();
			}
			drawn = true;
			gameObject.FillUIWithInstance(ui);
		}
	}
}

public static class InstanceHolderExtension {

	/// <summary>
	/// The instance of the GameObject's InstanceHolder, as T; default when there is none.
	/// </summary>
	public static T GetInstance<T>(this GameObject go)
	{
		InstanceHolder holder = go.GetComponent<InstanceHolder>();
		if(holder != null && holder.instance is T){
			return (T)holder.instance;
		}
		return default(T);
	}
}
