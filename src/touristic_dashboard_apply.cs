/*
 * Loading step for the dashboard. It fetches the TouristicGlobal record, creating and saving a new
 * one if the fetch fails, then runs every list sync in order and finishes with tutorial_sequence.
 * progress moves from 0.1 to 0.7 as steps complete. Success and failure both lead to
 * touristic_dashboard unless tutorial_sequence redirects.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;

public class touristic_dashboard_apply : touristic_base {

	public touristic_dashboard_apply():base()
	{}

	public override void on_start()
	{
		base.on_start();
		on_success_level = "touristic_dashboard";
		on_failure_level = "touristic_dashboard";
		if(ParseUtils.get_instance().is_initialized()){progress=0.1f;apply();}
	}

	public void apply()
	{
		ParseUtils.get_instance().get<TouristicGlobal>(t=>{
			progress=0.2f;
			TouristicGlobal.instance = t;
			sync();
		},e=>{
			TouristicGlobal.instance = new TouristicGlobal();
			// This continuation runs even if the save fails, so the sync still proceeds.
			TouristicGlobal.instance.SaveAsync().ContinueWith(_t => {
				sync();
			});
		});
	}

	private void sync()
	{
		// The order matters: local storage sync reads the panorama and information lists loaded
		// just before it. A failing list sync sets Failure and stops the rest of the chain.
		sync_app_list(()=>{
			progress=0.3f;
			sync_panorama_list(()=>{
				progress=0.4f;
				sync_information_list(()=>{
					progress=0.5f;
					sync_all_local_storages(()=>{
						progress=0.6f;
						sync_link_list(()=>{
							progress=0.7f;
							sync_hotspot_list(()=>{
								tutorial_sequence();
							});
						});
					});
				});
			});
		});
	}
}
