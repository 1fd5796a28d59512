/*
 * Public feed screen. It clears the cached app, panorama, hotspot and link lists, shows a banner
 * ad and loads feed items into a scrolling list. The get_feeds callbacks only set dirty; on_update
 * then adds new items and requests the next page when the list reports everything displayed and no
 * request is in flight. Choosing an item fetches it, resolves its app and sets status to move to
 * touristic_feed_start.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;
using System;

public class touristic_feed : touristic_base {

	private uGUIListGeneric feed_list 			= null;
	/// <summary>
	/// Set by get_feeds callbacks and consumed in on_update, so list changes happen in the update
	/// loop.
	/// </summary>
	private bool dirty 							= false;
	private BannerView bannerView;

	public touristic_feed():base()
	{}

	public override void on_start()
	{
		base.on_start();

		if(!ParseUtils.get_instance().is_initialized()){
			// Without an initialized Parse the screen stops here: no events, no ads and no feed
			// load.
			return;
		}
		init_events();
		init_ui();

		TouristicApp.instances.Clear();
		TouristicPanorama.instances.Clear();
		TouristicHotspot.instances.Clear();
		TouristicLink.instances.Clear();

		add_google_advertisement();
		reload();
	}

	private void init_events()
	{
		EventManager.get_instance().add_callback("on_feed_item",(d)=>{
			// Clears any previously selected panorama before the new item is loaded.
			TouristicPanorama.active = null;
			TouristicFeed.active = (d as GameObject).GetInstance<TouristicFeed>();
			on_success_level = "touristic_feed_start";
			clear_ui();
			destroy_google_advertisement();
			TouristicFeed.active.Fetch().ContinueWith(t=>{
				// FirstOrDefault leaves TouristicApp.active null when no loaded app matches the
				// item's app.
				TouristicApp.active = TouristicApp.instances.FirstOrDefault(a=> a.Is(TouristicFeed.active.app) );
				status = ParseStatus.Success;
			});
		});	

		EventManager.get_instance().add_callback("on_dashboard",(d)=>{
			Router.get_instance().navigate("touristic_dashboard_apply");
		});

		EventManager.get_instance().add_callback("on_reload",(d)=>{
			reload();
		});
	}

	private void reload()
	{
		feed_list.clear_children();
		TouristicFeed.instances.Clear();
		// reload passes true; the paging call in on_update passes false.
		TouristicFeed.get_feeds(()=>{dirty = true;},true);
	}

	private void init_ui()
	{
		feed_list = GameObject.Find("feed_list").GetComponent<uGUIListGeneric>();
	}

	public override void on_update()
	{
		base.on_update();
		if(dirty){
			dirty = false;
			update_ui();
		}
		// Another page is requested once all items are displayed and getting_feeding shows no
		// request running.
		if(!TouristicFeed.getting_feeding && feed_list != null && feed_list.is_all_displayed()){
			TouristicFeed.get_feeds(()=>{dirty = true;},false);
		}
	}

	private void update_ui()
	{
		foreach(var feed in TouristicFeed.instances){
			// contains_child prevents adding an item twice, since update_ui runs after every page.
			if(!feed_list.contains_child(feed)){
				feed_list.add_child(feed);
			}
		}
		// Re-checks the displayed state after adding children; on_update reads that state to
		// decide whether to fetch the next page.
		feed_list.check_all_displayed();
	}

	private void clear_ui()
	{
		// Hides the whole Canvas while the selected item loads.
		GameObject.Find("Canvas").SetActive(false);
	}

	void OnDestroy()
    {
       // Releases the banner when this object is destroyed; choosing a feed item also releases it
       // earlier.
       destroy_google_advertisement();
    }

	private void add_google_advertisement()
	{
	    bannerView = new BannerView("YOUR_ADMOB_AD_UNIT_ID",AdSize.Banner,AdPosition.BottomLeft);
	    // The request carries travel and VR keywords, plus fixed birthday and gender targeting.
	    AdRequest request = new AdRequest.Builder()
	    		.AddKeyword("vr")
	            .AddKeyword("travel")
	            .AddKeyword("tour")
	            .AddKeyword("360")
	            .AddKeyword("virtual reality")
	            .AddKeyword("gopro")
	            .AddKeyword("theta")
	            .AddKeyword("journey")
	            .AddKeyword("panoramic")
	            .SetBirthday(new DateTime(1985,1,1))
	            .SetGender(Gender.Male)
	            .Build();
	    bannerView.LoadAd(request);
	}

	private void destroy_google_advertisement()
	{
		if(bannerView != null){
			bannerView.Destroy();
		}
	}
}
