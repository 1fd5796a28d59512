using System;
using System.Collections.Generic;

/// <summary>
/// Named events; a later registration under a name replaces the earlier one.
/// </summary>
public class EventManager {

	private static EventManager instance = null;
	private Dictionary<string, Action<object>> callbacks = new Dictionary<string, Action<object>>();

	public static EventManager get_instance()
	{
		if(instance == null){
			instance = new EventManager();
		}
		return instance;
	}

	public void add_callback(string name, Action<object> callback)
	{
		callbacks[name] = callback;
	}

	/// <summary>
	/// Does nothing when no callback is registered under the name.
	/// </summary>
	public void execute(string name, object data = null)
	{
		Action<object> callback;
		if(callbacks.TryGetValue(name, out callback) && callback != null){
			callback(data);
		}
	}
}
