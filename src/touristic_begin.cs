/*
 * Entry screen. It starts error reporting and conversion tracking, then routes to
 * touristic_opening when no auth type is stored, or to parse_init otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using GoogleMobileAds.Api;

public class touristic_begin : touristic_base {

	public touristic_begin():base()
	{}

	public override void on_start()
	{
		Rollbar.get_instance().init("com.elravex.touristic","YOUR_ROLLBAR_ACCESS_TOKEN","production");

		GoogleConversionTrackingUtils.report_with_conversion_id("YOUR_CONVERSION_ID", "YOUR_CONVERSION_LABEL", "1.00", false); 
		// An empty stored auth_type sends the user to the opening screen.
		if(Core.get_instance().storable.auth_type == string.Empty){
			Router.get_instance().navigate("touristic_opening");
		}else{
			Router.get_instance().navigate("parse_init");
		}
	}

}
