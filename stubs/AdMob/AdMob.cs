// Stand-in for the AdMob Android plugin (not AdMob, no network): keeps the banner's and the
// interstitial's state and reports what an ad would do.
using UnityEngine;

public enum AdMobAndroidAd { AD_SIZE_SMART_BANNER }

public enum AdMobAdPlacement { TOP_LEFT }

public static class AdMobAndroid
{
	public static bool BannerCreated, InterstitialReady;

	internal static void Reset() { BannerCreated = InterstitialReady = false; }

	public static void createBanner(string adUnitId, AdMobAndroidAd adSize, AdMobAdPlacement placement)
	{
		BannerCreated = true;
		Host.Report("ad: banner created");
	}

	public static void hideBanner(bool shouldHide)
	{
		Host.Report(shouldHide ? "ad: banner hidden" : "ad: banner shown");
	}

	public static void requestInterstital(string adUnitId)
	{
		InterstitialReady = true;
		Host.Report("ad: interstitial requested");
	}

	public static bool isInterstitalReady() { return InterstitialReady; }

	public static void displayInterstital()
	{
		Host.Report(InterstitialReady ? "ad: interstitial displayed" : "ad: no interstitial ready");
		InterstitialReady = false;
	}
}
