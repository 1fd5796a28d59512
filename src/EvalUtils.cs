/*
 * get walks the path one name at a time through get_member, which tries a public field before a
 * property. set resolves everything before the last dot with get, then writes the last name,
 * passing the value through convert. A name that matches nothing reads as null, and set then does
 * nothing.
 */
using System;
using System.Reflection;

/// <summary>
/// Reads and writes a dotted path of public fields and properties, starting at Core.get_instance(),
/// e.g. "fov" or "storable.feed_everyplay_enabled".
/// </summary>
public static class EvalUtils {

	public static object get(string path)
	{
		object current = Core.get_instance();
		// Once a name matches nothing, current is null and the next name returns null at once.
		foreach(string name in path.Split('.')){
			if(current == null){
				return null;
			}
			current = get_member(current, name);
		}
		return current;
	}

	public static void set(string path, object value)
	{
		// With no dot, last is -1, so the target is Core itself and Substring(0) makes the whole
		// path the name; for "storable.feed_everyplay_enabled" the target is get("storable").
		int last = path.LastIndexOf('.');
		object target = last < 0 ? Core.get_instance() : get(path.Substring(0, last));
		string name = path.Substring(last + 1);
		if(target == null){
			return;
		}
		Type type = target.GetType();
		FieldInfo field = type.GetField(name);
		if(field != null){
			field.SetValue(target, convert(value, field.FieldType));
			return;
		}
		PropertyInfo property = type.GetProperty(name);
		// A read-only property is skipped without error.
		if(property != null && property.CanWrite){
			property.SetValue(target, convert(value, property.PropertyType));
		}
	}

	private static object get_member(object target, string name)
	{
		Type type = target.GetType();
		FieldInfo field = type.GetField(name);
		if(field != null){
			return field.GetValue(target);
		}
		PropertyInfo property = type.GetProperty(name);
		if(property != null && property.CanRead){
			return property.GetValue(target);
		}
		return null;
	}

	private static object convert(object value, Type type)
	{
		// null or a value already of the member's type passes as it is; otherwise
		// Convert.ChangeType turns, say, "60" into 60f for a float, and throws when it can't
		// convert.
		if(value == null || type.IsInstanceOfType(value)){
			return value;
		}
		return Convert.ChangeType(value, type);
	}
}
