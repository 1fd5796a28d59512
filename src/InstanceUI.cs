/// <summary>
/// Base of the UI objects of the models; a new one is dirty so it is drawn once.
/// </summary>
public class InstanceUI {

	private bool dirty = true;

	public void set_dirty()
	{
		dirty = true;
	}

	public bool is_dirty()
	{
		return dirty;
	}

	public void clear_dirty()
	{
		dirty = false;
	}
}

public static class InstanceUIExtension {

	/// <summary>
	/// Returns value, marking ui dirty when it differs from current.
	/// </summary>
	public static string SetWithDirtyCheck(this string current, string value, InstanceUI ui)
	{
		if(current != value){
			ui.set_dirty();
		}
		return value;
	}
}
