using GoogleMobileAds.Api;

/// <summary>
/// Reports an install conversion to AdWords through the ad service.
/// </summary>
public static class GoogleConversionTrackingUtils {

	public static void report_with_conversion_id(string conversion_id, string label, string value, bool repeatable)
	{
		ConversionTracking.Report(conversion_id, label, value, repeatable);
	}
}
