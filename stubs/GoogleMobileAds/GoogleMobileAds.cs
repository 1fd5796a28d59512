// Stand-in for the Google Mobile Ads SDK (the ad service): it shows no ad. A banner records
// whether it was loaded and destroyed (BannerView.shown lists the loaded, live ones); an
// interstitial never has an ad to show; conversion reports are only recorded.
// Compiled with src/ (it completes src/GoogleMobileAds/Api, which holds AdPosition and Gender).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api {
	public class AdSize {
		public static readonly AdSize Banner = new AdSize();

		AdSize() { }
	}

	public class AdRequest {
		AdRequest() { }

		public class Builder {
			public Builder AddKeyword(string keyword) { return this; }
			public Builder SetBirthday(DateTime birthday) { return this; }
			public Builder SetGender(Gender gender) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView {
		// Host hook: the banners loaded and not destroyed.
		public static readonly List<BannerView> shown = new List<BannerView>();

		public BannerView(string unit_id, AdSize size, AdPosition position) { }

		public bool is_loaded { get; private set; }
		public bool is_destroyed { get; private set; }

		public void LoadAd(AdRequest request) {
			if (is_destroyed) return;
			is_loaded = true;
			lock (shown) if (!shown.Contains(this)) shown.Add(this);
		}

		public void Destroy() {
			is_destroyed = true;
			lock (shown) shown.Remove(this);
		}
	}

	public class InterstitialAd {
		public InterstitialAd(string unit_id) { }

		public void LoadAd(AdRequest request) { }
		public bool IsLoaded() { return false; }
		public void Show() { }
		public void Destroy() { }
	}

	public static class ConversionTracking {
		// Host hook: each report as "id label value", with " repeatable" when it may repeat.
		public static readonly List<string> reported = new List<string>();

		public static void Report(string conversion_id, string label, string value, bool repeatable) {
			lock (reported) reported.Add(conversion_id + " " + label + " " + value + (repeatable ? " repeatable" : ""));
		}
	}
}
