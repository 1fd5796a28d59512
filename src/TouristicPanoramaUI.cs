using UnityEngine;
using System.Collections.Generic;

public class TouristicPanoramaUI : TouristicCachedUI
{
	public string name_text = string.Empty;
	public string license_text = string.Empty;

    public TouristicPanoramaUI()
    {
    }
    
    public void sync(TouristicPanorama instance)
    {
        // name
		this.name_text = instance.name;
        
        // license: key "4" is the attribution text and "5" share-alike; any other key, or none,
        // leaves license_text unchanged.
        switch(instance.license)
        {
			case "4":
				this.license_text = "Creative Commons Attribution License is reserved by \n" + instance.author;
			    break;
			case "5":
				this.license_text = "Creative Commons Attribution-ShareAlike License is reserved by \n" + instance.author;
			    break;
        }
        
        // super
		base.sync(instance);
    }
}
