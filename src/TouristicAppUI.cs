/*
 * Copies display strings from a TouristicApp into public string fields. Each assignment goes
 * through InstanceUIExtension.SetWithDirtyCheck, which is given the old value, the new value and
 * this object. The link, hotspot and panorama counts come from the locally loaded static instance
 * lists of those classes, filtered by this app's ParseObject, so they only reflect what has been
 * fetched. The owner's icon and name are filled in later, once the user object has been fetched
 * asynchronously.
 */
using UnityEngine;
using Parse;
using System;
using System.Linq;

public class TouristicAppUI : InstanceUI {

	public string name_text = string.Empty;
	public string description_text = string.Empty;

	public string root_panorama_local_thumbnail_rawimage = string.Empty;
	public string root_panorama_local_rawimage = string.Empty;
	public string createdat_text = string.Empty;
	public string app_link_count_text = string.Empty;
	public string app_hotspot_count_text = string.Empty;
	public string app_panorama_count_text = string.Empty;
	/// <summary>
	/// Like and visitor counts keep this placeholder until sync sees a count above -1.
	/// </summary>
	public string app_like_count_text = "--";
	public string app_visitor_count_text = "--";


	// feed specifit
	public string app_user_rawimage = string.Empty;
	public string app_user_name_text = string.Empty;
	public string published_text = string.Empty;
	public string published_rawimage = string.Empty;

	public void sync(TouristicApp instance) {

		name_text = InstanceUIExtension.SetWithDirtyCheck (name_text, instance.name, this);
		description_text = InstanceUIExtension.SetWithDirtyCheck (description_text, instance.description, this);
		// CreatedAt is a nullable date, and an unset value converts to an empty string.
		createdat_text = InstanceUIExtension.SetWithDirtyCheck (createdat_text, instance.parse_object.CreatedAt.ToString (), this);
		ParseObject app = instance.parse_object;
		// Root panorama images are updated only when that panorama is already in
		// TouristicPanorama.instances; otherwise the previous paths stay.
		var panorama = TouristicPanorama.instances.FirstOrDefault (p => p.Is (instance.root_panorama));
		if (panorama != null) {
			root_panorama_local_thumbnail_rawimage = InstanceUIExtension.SetWithDirtyCheck (root_panorama_local_thumbnail_rawimage, panorama.get_ui_instance ().local_thumbnail_url_rawimage, this);
			root_panorama_local_rawimage = InstanceUIExtension.SetWithDirtyCheck (root_panorama_local_rawimage, panorama.get_ui_instance ().local_url_rawimage, this);
		}
		
		// Each count scans the whole static list. For example, three loaded links belonging to
		// this app give "3" even if the server holds more.
		app_link_count_text = InstanceUIExtension.SetWithDirtyCheck (app_link_count_text, TouristicLink.instances.Where (l=>l.app.Is (app)).Count ().ToString (), this);
		app_hotspot_count_text = InstanceUIExtension.SetWithDirtyCheck (app_hotspot_count_text, TouristicHotspot.instances.Where (l=>l.app.Is (app)).Count ().ToString (), this);
		app_panorama_count_text = InstanceUIExtension.SetWithDirtyCheck (app_panorama_count_text, TouristicPanorama.instances.Where (l=>l.app.Is (app)).Count ().ToString (), this);
		if (instance.get_like_count () > -1) app_like_count_text = InstanceUIExtension.SetWithDirtyCheck (app_like_count_text, instance.get_like_count ().ToString (), this);
		if (instance.get_visitor_count () > -1) app_visitor_count_text = InstanceUIExtension.SetWithDirtyCheck (app_visitor_count_text, instance.get_visitor_count ().ToString (), this);

		// feed specifit
		instance.user.FetchIfNeededAsync ().ContinueWith (t => {
			app_user_rawimage = InstanceUIExtension.SetWithDirtyCheck (app_user_rawimage, instance.user.Get<string> ("icon_url"), this);
			app_user_name_text = InstanceUIExtension.SetWithDirtyCheck (app_user_name_text, instance.user.Get<string> ("name"), this);
		});
		
		if (instance.is_published ()) {
			published_text = InstanceUIExtension.SetWithDirtyCheck (published_text, "Published", this);
			published_rawimage = InstanceUIExtension.SetWithDirtyCheck (published_rawimage, "Textures/filtered/android_icons_white/ic_action_web_site", this);
		} else {
			published_text = InstanceUIExtension.SetWithDirtyCheck (published_text, "Not Published", this);
			published_rawimage = InstanceUIExtension.SetWithDirtyCheck (published_rawimage, "Textures/filtered/android_icons_white/ic_action_not_secure", this);
		}
	}


}
