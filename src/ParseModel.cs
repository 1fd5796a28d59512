using Parse;
using System;
using System.Reflection;
using System.Threading.Tasks;

/// <summary>
/// Base of the models kept in Parse. The public instance fields of the concrete class are stored
/// under their own names on a ParseObject named after the class, with the signed-in user as "user".
/// </summary>
public class ParseModel {

	public ParseObject parse_object = null;
	public bool created = false;

	private FieldInfo[] model_fields()
	{
		return Array.FindAll(GetType().GetFields(BindingFlags.Public | BindingFlags.Instance),
			f => f.DeclaringType != typeof(ParseModel));
	}

	/// <summary>
	/// parse_object is set once the first save is done.
	/// </summary>
	public async Task SaveAsync()
	{
		ParseObject po = parse_object ?? new ParseObject(GetType().Name);
		foreach(FieldInfo field in model_fields()){
			object value = field.GetValue(this);
			if(field.Name == "user" && value == null){
				if(po.ContainsKey("user") || !field.FieldType.IsAssignableFrom(typeof(ParseUser))){ continue; }
				value = ParseUser.CurrentUser;
				field.SetValue(this, value);
			}
			po[field.Name] = value;
		}
		// A new object belongs to whoever is signed in; a saved one keeps its owner.
		if(!po.ContainsKey("user")){
			po["user"] = ParseUser.CurrentUser;
		}
		await po.SaveAsync();
		parse_object = po;
		created = true;
	}

	public Task DeleteAsync()
	{
		return parse_object.DeleteAsync();
	}

	public async Task Fetch()
	{
		load(await parse_object.FetchAsync());
	}

	public bool Is(ParseObject other)
	{
		return parse_object.Is(other);
	}

	/// <summary>
	/// Fills the fields from the object's values; numbers convert from any number type.
	/// </summary>
	public void load(ParseObject po)
	{
		parse_object = po;
		created = true;
		foreach(FieldInfo field in model_fields()){
			if(!po.ContainsKey(field.Name)){ continue; }
			object value = po[field.Name];
			if(value == null || field.FieldType.IsInstanceOfType(value)){
				if(value != null || !field.FieldType.IsValueType){
					field.SetValue(this, value);
				}
			}else if(value is IConvertible && typeof(IConvertible).IsAssignableFrom(field.FieldType)){
				field.SetValue(this, Convert.ChangeType(value, field.FieldType));
			}
		}
	}
}

public static class ParseModelExtension {

	/// <summary>
	/// The same object: the same instance or the same saved id. null is never the same.
	/// </summary>
	public static bool Is(this ParseObject self, ParseObject other)
	{
		if(self == null || other == null){
			return false;
		}
		if(ReferenceEquals(self, other)){
			return true;
		}
		return self.ObjectId != null && self.ObjectId == other.ObjectId;
	}

	public static bool Is(this ParseObject self, ParseModel other)
	{
		return other != null && self.Is(other.parse_object);
	}
}
