/*
 * Keeps one lazily created router that pushes every requested level name onto a history stack. It
 * then either runs the action registered for that name or loads the level by name. back() returns
 * to the previous entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Router
{
	private Dictionary<string, System.Action> special_routes = new Dictionary<string, System.Action>();

	private Router()
	{
	}
	
	protected static Router instance = null;
	public void navigate(string level_name)
	{
		this.histories.Push(level_name);
		
		if(this.special_routes.ContainsKey(level_name)) {
			this.special_routes[level_name]();
		} else {
			Application.LoadLevel(level_name);
		}
	}

	private Stack<string> histories = new Stack<string>();
	public void back()
	{
		// Drops the current level so the next Pop yields the previous one, which navigate pushes
		// again. This needs at least two entries, otherwise Stack.Pop throws
		// InvalidOperationException.
		this.histories.Pop();
		this.navigate(this.histories.Pop());
	}

	public void set_special_route(string level_name, System.Action action)
	{
		this.special_routes[level_name] = action;
	}
	
	public static Router get_instance()
	{
		if(instance == null) {
			instance = new Router ();
		}
		return instance;
	}
}
