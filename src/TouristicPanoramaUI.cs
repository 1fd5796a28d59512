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
        
        // license
        string license_key = instance.license;
        // A null license leaves license_text unchanged; so does a key missing from the map.
        if(license_key != null)
        {
            // Key "4" maps to the attribution text and "5" to share-alike; an empty key maps to 0,
            // which also leaves the text unchanged.
            var LICENSE_MAP = new Dictionary<string,int>(3){
                {string.Empty,0},
				{"4",1},
				{"5",2}};
            int license_state;
            if(LICENSE_MAP.TryGetValue(license_key, out license_state))
            {
                switch (license_state) {
				case 0:
					break;
				case 1:
					this.license_text = "Creative Commons Attribution License is reserved by \n" + instance.author;
				    break;
				case 2:
					this.license_text = "Creative Commons Attribution-ShareAlike License is reserved by \n" + instance.author;
				    break;
                }
            }
        }
        
        // super
		base.sync(instance);
    }
}
