using UnityEngine;

/// <summary>
/// Reports an install conversion to AdWords. The ad service stand-in tracks no conversions, so the
/// report is logged.
/// </summary>
public static class GoogleConversionTrackingUtils {

	public static void report_with_conversion_id(string conversion_id, string label, string value, bool repeatable)
	{
		Debug.Log("conversion " + conversion_id + " " + label + " " + value + (repeatable ? " repeatable" : string.Empty));
	}
}
