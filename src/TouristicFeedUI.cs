/*
 * Turns a TouristicFeed into display strings for one feed card. Every field passes through
 * SetWithDirtyCheck with this UI object, and sync can force the dirty state first. Counts are cast
 * to int and formatted, some with a suffix. The VR label is derived from the already updated app
 * name.
 */
using UnityEngine;

public class TouristicFeedUI : InstanceUI
{
	public string user_name_text = string.Empty;
	public string user_icon_rawimage = string.Empty;

	public string user_app_count_text = string.Empty;
	public string user_follower_count_text = string.Empty;
	
	public string app_name_text = string.Empty;
	public string app_description_text = string.Empty;
	public string app_icon_rawimage = string.Empty;
	
	public string app_panorama_count_text = string.Empty;
	public string app_hotspot_count_text = string.Empty;
	public string app_link_count_text = string.Empty;
	public string app_like_count_text = string.Empty;
	public string app_visitor_count_text = string.Empty;
	
	public string app_createdat_text = string.Empty;

	public string vr_text = string.Empty;

    public TouristicFeedUI()
    {
    }
    
    public void sync(TouristicFeed instance, bool force_dirty = false)
    {
		// Marks the object dirty even when none of the values below turn out to differ.
		if(force_dirty)
		{
			set_dirty();
		}
		
		this.user_name_text = this.user_name_text.SetWithDirtyCheck(instance.user_name, this);
		// A fixed size query "?width=120&height=120" is appended to the icon URL, so the stored
		// string differs from the raw URL.
		this.user_icon_rawimage = this.user_icon_rawimage.SetWithDirtyCheck(instance.user_icon_url + "?width=120&height=120", this);
		
		// Counts are cast to int before formatting, e.g. a count of 12 becomes "12".
		this.user_app_count_text = this.user_app_count_text.SetWithDirtyCheck(((int)instance.user_app_count).ToString(), this);
		this.user_follower_count_text = this.user_follower_count_text.SetWithDirtyCheck(((int)instance.user_follower_count).ToString(), this);
		
		this.app_name_text = this.app_name_text.SetWithDirtyCheck(instance.app_name, this);
		this.app_description_text = this.app_description_text.SetWithDirtyCheck(instance.app_description, this);
		this.app_icon_rawimage = this.app_icon_rawimage.SetWithDirtyCheck(instance.app_icon_url, this);
		
		// Same conversion plus a suffix: a panorama count of 12 gives "12 Scenes".
		this.app_panorama_count_text = this.app_panorama_count_text.SetWithDirtyCheck(((int)instance.app_panorama_count).ToString() + " Scenes", this);
		this.app_hotspot_count_text = this.app_hotspot_count_text.SetWithDirtyCheck(((int)instance.app_hotspot_count).ToString(), this);
		this.app_link_count_text = this.app_link_count_text.SetWithDirtyCheck(((int)instance.app_link_count).ToString(), this);
		this.app_like_count_text = this.app_like_count_text.SetWithDirtyCheck(((int)instance.app_like_count).ToString(), this);
		// A visitor count of 340 gives "340 visitors".
		this.app_visitor_count_text = this.app_visitor_count_text.SetWithDirtyCheck(((int)instance.app_visitor_count).ToString() + " visitors", this);
		
		// The date comes from the wrapped parse_object's CreatedAt, not from a field of the feed
		// itself.
		this.app_createdat_text = this.app_createdat_text.SetWithDirtyCheck(instance.parse_object.CreatedAt.ToString(), this);
		
		// Reads app_name_text after it was set above, so this line must stay after that assignment
		// or it would show the previous app's name.
		this.vr_text = this.vr_text.SetWithDirtyCheck(app_name_text, this);
    }
}
