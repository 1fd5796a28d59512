using System.Collections.Generic;

/// <summary>
/// Bridge to the phone's gallery. get_pathes is "" until the gallery answers, "cancel" when the
/// user backed out, else the picked paths joined by '>'.
/// </summary>
public class TouristicBridge {

	private static TouristicBridge instance = null;
	private volatile string pathes = string.Empty;

	public static TouristicBridge get_instance()
	{
		if(instance == null){
			instance = new TouristicBridge();
		}
		return instance;
	}

	public void upload_images_from_gallery()
	{
		pathes = string.Empty;
		PhoneGallery.pick_images(
			(List<string> picked) => {
				// Picking nothing is backing out.
				pathes = picked.Count > 0 ? string.Join(">", picked) : "cancel";
			},
			() => {
				pathes = "cancel";
			});
	}

	public string get_pathes()
	{
		return pathes;
	}

	public void clear_pathes()
	{
		pathes = string.Empty;
	}
}
