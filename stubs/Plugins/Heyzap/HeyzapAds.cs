// Stand-in for the Heyzap ads SDK (HeyzapAds, HZInterstitialAd, HZIncentivizedAd, HZShowOptions): no ad is ever available unless a test makes one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void start(string publisherId, int options)
		{
			Debug.Log("HeyzapAds.start: " + publisherId);
		}
	}

	public class HZShowOptions
	{
		public string Tag = "default";
	}

	// Listener states arrive on the next frame: "available" when an ad becomes ready,
	// "show", "hide" (and for incentivized ads "incentivized_result_complete") when one is shown, "failed" when none is.
	public static class HZInterstitialAd
	{
		static Action<string, string> _listener;
		static readonly HashSet<string> _available = new HashSet<string>();

		// Test-only: makes one interstitial ad with this tag available.
		public static void MakeAvailableForTesting(string tag)
		{
			_available.Add(tag);
			Notify(_listener, "available", tag);
		}

		public static void SetDisplayListener(Action<string, string> listener)
		{
			_listener = listener;
		}

		public static void Fetch(string tag)
		{
			Debug.Log("HZInterstitialAd.Fetch: " + tag + " (no ads here)");
		}

		public static bool IsAvailable(string tag)
		{
			return _available.Contains(tag);
		}

		public static void ShowWithOptions(HZShowOptions options)
		{
			string tag = options != null ? options.Tag : "default";
			if (!_available.Remove(tag))
			{
				Notify(_listener, "failed", tag);
				return;
			}
			Notify(_listener, "show", tag);
			Notify(_listener, "hide", tag);
		}

		internal static void Notify(Action<string, string> listener, string state, string tag)
		{
			Debug.Log("Heyzap: " + state + " " + tag);
			NextFrame.Run(() => { if (listener != null) listener(state, tag); });
		}
	}

	public static class HZIncentivizedAd
	{
		static Action<string, string> _listener;
		static bool _available;

		// Test-only: makes one incentivized (rewarded video) ad available.
		public static void MakeAvailableForTesting()
		{
			_available = true;
			HZInterstitialAd.Notify(_listener, "available", "default");
		}

		public static void setDisplayListener(Action<string, string> listener)
		{
			_listener = listener;
		}

		public static void fetch()
		{
			Debug.Log("HZIncentivizedAd.fetch (no ads here)");
		}

		public static bool isAvailable()
		{
			return _available;
		}

		public static void show()
		{
			if (!_available)
			{
				HZInterstitialAd.Notify(_listener, "failed", "default");
				return;
			}
			_available = false;
			HZInterstitialAd.Notify(_listener, "show", "default");
			HZInterstitialAd.Notify(_listener, "hide", "default");
			HZInterstitialAd.Notify(_listener, "incentivized_result_complete", "default");
		}
	}
}
