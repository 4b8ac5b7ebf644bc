// Stand-in for the Heyzap ad SDK (an ad network, not rebuilt): ads are there once fetched, and an ad
// shown is a line on the console; a rewarded ad is watched to the end, or closed before it when the
// player says so, and must be fetched again.
using System;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public static void Start(string publisherId, int options) { }
		public static void ShowMediationTestSuite() => Console.WriteLine("[Heyzap] mediation test suite opened");
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		static AdDisplayListener listener;

		public static void SetDisplayListener(AdDisplayListener value) => listener = value;

		public static void Show()
		{
			Console.WriteLine("[Heyzap] interstitial ad shown");
			listener?.Invoke("show", "");
			listener?.Invoke("hide", "");
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		static AdDisplayListener listener;
		static bool available;
		public static bool closedEarly;

		public static void SetDisplayListener(AdDisplayListener value) => listener = value;
		public static bool IsAvailable() => available;

		public static void Fetch()
		{
			available = true;
			listener?.Invoke("available", "");
		}

		public static void Show()
		{
			available = false;
			Console.WriteLine(closedEarly ? "[Heyzap] rewarded ad closed before its end" : "[Heyzap] rewarded ad watched");
			listener?.Invoke("show", "");
			listener?.Invoke(closedEarly ? "incentivized_result_incomplete" : "incentivized_result_complete", "");
			listener?.Invoke("hide", "");
		}
	}
}
