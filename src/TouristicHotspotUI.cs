/*
 * Holds display strings for a hotspot; sync changes only body_text, copied from the hotspot, and
 * leaves every other field as it was.
 */
using UnityEngine;

public class TouristicHotspotUI
{
	public string name_text = string.Empty;
	public string body_text = string.Empty;
	public string username_text = string.Empty;
	public string local_url_rawimage = string.Empty;
	public string local_thumbnail_url_rawimage = string.Empty;
	
    public TouristicHotspotUI()
    {
    }

	public void sync(TouristicHotspot instance)
	{
		this.body_text = instance.body;
	}
}
