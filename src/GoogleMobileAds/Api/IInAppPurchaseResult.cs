/*
 * Exposes a purchase's product id and a call that finishes that purchase.
 */
namespace GoogleMobileAds.Api {
	public interface IInAppPurchaseResult {
		void FinishPurchase();

		string ProductId { get; }
	}
}
