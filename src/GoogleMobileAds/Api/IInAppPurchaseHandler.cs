/*
 * Declares the callbacks and key an app supplies for checking and completing in-app purchases.
 */
namespace GoogleMobileAds.Api {
	public interface IInAppPurchaseHandler {
		void OnInAppPurchaseFinished(IInAppPurchaseResult result);

		bool IsValidPurchase(string sku);

		string AndroidPublicKey { get; }
	}
}
