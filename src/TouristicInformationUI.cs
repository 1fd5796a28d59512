/*
 * sync sets the information's name first, then hands the instance to the TouristicCachedUI base
 * sync.
 */
using UnityEngine;

public class TouristicInformationUI : TouristicCachedUI
{
	public string name_text = string.Empty;

    public TouristicInformationUI()
    {
    }

	public void sync(TouristicInformation instance)
	{
		this.name_text = instance.name;
		
		base.sync(instance);
	}
}
