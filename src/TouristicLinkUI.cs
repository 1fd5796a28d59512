/*
 * Shows a link using its target panorama. sync fetches that panorama's UI object and copies its
 * name and both image URLs. The link displays whatever the target's UI held at that moment.
 */
using UnityEngine;

public class TouristicLinkUI
{
	public string name_text = string.Empty;
	public string local_url_rawimage = string.Empty;
	public string local_thumbnail_url_rawimage = string.Empty;

    public TouristicLinkUI()
    {
    }
    
    public void sync(TouristicLink instance)
    {
		TouristicPanoramaUI ui_instance = instance.get_to_panorama().get_ui_instance();
		this.name_text = ui_instance.name_text;
		this.local_url_rawimage = ui_instance.local_url_rawimage;
		this.local_thumbnail_url_rawimage = ui_instance.local_thumbnail_url_rawimage;
    }
}
