using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Shows the interstitial that Core.init_advertisement prepared, when it has loaded, then goes on
/// to the viewer.
/// </summary>
public class touristic_advertisement : touristic_base {

	public override void on_start()
	{
		base.on_start();
		InterstitialAd interstitial = Core.get_instance().interstitial;
		if(interstitial != null && interstitial.IsLoaded()){
			interstitial.Show();
		}
		Router.get_instance().navigate("touristic_main");
	}
}
