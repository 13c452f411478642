using System;
using System.Collections.Generic;
using System.Reflection;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using Heyzap;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Store
{
	// Each test starts the services; an exception logged by a callback fails it, as does one thrown.
	public abstract class StoreTest : GameTest
	{
		// The messages logged (errors and exceptions go to faults).
		protected List<string> log { get { return logs; } }

		protected StoreTest()
		{
			StoreKit.Launch();
		}

		public override void Dispose()
		{
			base.Dispose();
			StoreKit.ClearVendors();
			Assert.Empty(faults);
		}

		protected static Currency gold { get { return _TEMP_Progress.progress.gold; } }
	}

	// The store, crate, punch card and churn popups with the fields their scene sets; the vendor
	// SDKs' test switches put back to "unpaid, no ads" before each start.
	static class StoreKit
	{
		public static List<CustomEvent> analytics
		{
			get { return MobileAnalyticsManager.GetOrCreateInstance(null, null, "YOUR_MOBILE_ANALYTICS_APP_ID").RecordedEvents; }
		}

		// Initializer's services, after the vendors' static test switches are cleared.
		public static void Launch()
		{
			ClearVendors();
			StartUp.Services();
		}

		public static void ClearVendors()
		{
			Clear(typeof(GoogleIAB), "_allowNextPurchase", "_unconsumed");
			Clear(typeof(HZInterstitialAd), "_available");
			Clear(typeof(HZIncentivizedAd), "_available");
		}

		static void Clear(Type vendor, params string[] fields)
		{
			foreach (string name in fields)
			{
				FieldInfo f = vendor.GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
				if (f.FieldType == typeof(bool))
					f.SetValue(null, false);
				else
					f.FieldType.GetMethod("Clear").Invoke(f.GetValue(null), null);
			}
		}

		// The gold store popup: five gold items with toggles, the indicators and the buy button.
		public static UIIAPMenu StoreMenu()
		{
			var menu = New<UIIAPMenu>("IAPMenu");
			Transform t = menu.transform;
			menu.items = new UIIAPItem[SZ3IAP.goldCount];
			for (int i = 0; i < menu.items.Length; i++)
			{
				UIIAPItem item = menu.items[i] = New<UIIAPItem>("Gold" + i, t);
				item.toggle = item.gameObject.AddComponent<Toggle>();
				item.price = New<Text>("Price", item.transform);
				item.amount = New<Text>("Amount", item.transform);
				item.icon = New<Image>("Icon", item.transform);
			}
			menu.dim = New<TweenVisible>("Dim", t);
			menu.backgroundDim = New<TweenVisible>("BackgroundDim");
			menu.loadingIndicator = new GameObject("Loading");
			menu.storeAvailableIndicator = new GameObject("StoreUnavailable");
			menu.purchaseButton = new GameObject("Buy");
			return menu;
		}

		// The persistent UI's gold count, crate button and popup, churn popup, punch card and its button.
		public static UIPersistentElements Persistent()
		{
			var p = New<UIPersistentElements>("PersistentElements");
			Transform t = p.transform;
			p.goldDisplay = New<UICurrencyDisplay>("Gold", t);
			p.goldDisplay.currencyCount = New<Text>("Count", p.goldDisplay.transform);

			p.lootCrateButton = New<UILootCrateButton>("CrateButton", t);
			UILootCratePopup crate = p.cratePopup = New<UILootCratePopup>("CratePopup", t);
			crate.price = New<Text>("Price", crate.transform);
			crate.amount = New<Text>("Amount", crate.transform);
			crate.image = New<Image>("Image", crate.transform);
			crate.purchaseButton = new GameObject("Buy");
			crate.crateTime = Clock("Time", crate.transform);
			crate.background = New<TweenVisible>("CrateDim", t);

			UIChurnReward churn = p.churnReward = New<UIChurnReward>("ChurnReward", t);
			churn.excuse = New<Text>("Excuse", churn.transform);
			churn.amount = New<Text>("Amount", churn.transform);
			churn.backgroundDim = New<TweenVisible>("ChurnDim", t);

			UIPunchCard card = p.punchCard = New<UIPunchCard>("PunchCard", t);
			card.rewards = new UIPunchCardReward[5];
			for (int i = 0; i < card.rewards.Length; i++)
			{
				UIPunchCardReward r = card.rewards[i] = New<UIPunchCardReward>("Stamp" + i, card.transform);
				r.transform.position = new Vector3(100f * i, 0f, 0f);
				r.outline = r.gameObject.AddComponent<Image>();
				r.stamp = New<Image>("Stamp", r.transform);
				r.label = New<Text>("Label", r.transform);
			}
			card.timeParent = new GameObject("TimeParent").transform;
			card.refreshTime = Clock("Time", card.timeParent);
			card.claimButton = new GameObject("Claim");
			card.waitText = new GameObject("Wait");
			card.claimingText = new GameObject("Claiming");
			card.unavailableText = new GameObject("Unavailable");
			card.backgroundDim = New<TweenVisible>("CardDim", t);

			// The highlight reads its image and curves in Awake: set before the button goes live.
			var button = new GameObject("PunchCardButton");
			button.SetActive(false);
			button.transform.SetParent(t, false);
			p.punchCardButton = button.AddComponent<UIPunchCardButton>();
			p.punchCardButton.refreshTime = Clock("Time", button.transform);
			UIButtonHighlight highlight = p.punchCardButton.highlight = button.AddComponent<UIButtonHighlight>();
			highlight.image = button.AddComponent<Image>();
			highlight.sheenAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			highlight.pulseAnimation = AnimationCurve.Linear(0f, 1f, 1f, 1f);
			button.SetActive(true);
			return p;
		}

		static UIDateTime Clock(string name, Transform parent)
		{
			UIDateTime clock = New<UIDateTime>(name, parent);
			clock.time = New<Text>("Text", clock.transform);
			clock.precision = UIDateTimePrecision.MINUTE;
			return clock;
		}

		static T New<T>(string name, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}
	}
}
