/*
 * Declares the internal hooks that forward purchase results and sku validity checks.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common {
	internal interface IInAppPurchaseListener {
		void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);
		bool FireIsValidPurchase(string sku);
	}
}
