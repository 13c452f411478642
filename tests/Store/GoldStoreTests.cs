using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using Heyzap;
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests.Store
{
	public class GoldStoreTests : StoreTest
	{
		const string Alert = "EtceteraAndroid alert: Purchase Complete";

		// The persistent gold count and the store popup, after their first frame (billing has answered).
		static UIIAPMenu OpenStore(out UICurrencyDisplay display)
		{
			display = StoreKit.Persistent().goldDisplay;
			UIIAPMenu menu = StoreKit.StoreMenu();
			PlayerLoop.Step();
			menu.Show(0, null, true, "top_bar");
			return menu;
		}

		[Fact]
		public void ShowBindsTheGoldItems_ABoughtOneIsConsumedPaidOnceAlertedRecordedAndCountedUp()
		{
			UICurrencyDisplay display;
			UIIAPMenu menu = OpenStore(out display);
			Assert.True(menu.visible && menu.backgroundDim.visible);
			Assert.Equal(new[] { "20", "110", "240", "500", "1300" }, menu.items.Select(i => i.amount.text));
			Assert.Equal(new[] { "$0.99", "$4.99", "$9.99", "$19.99", "$49.99" }, menu.items.Select(i => i.price.text));
			Assert.All(menu.items, i => Assert.True(i.gameObject.activeSelf));
			Assert.True(menu.purchaseButton.activeSelf);
			Assert.False(menu.loadingIndicator.activeSelf || menu.storeAvailableIndicator.activeSelf);
			Assert.True(menu.items[0].selected);
			Assert.Equal("50", display.currencyCount.text);

			// The player picks 240 gold and buys it; billing lets this one purchase through.
			menu.items[2].toggle.isOn = true;
			Assert.Equal(new[] { false, false, true, false, false }, menu.items.Select(i => i.selected));
			var consumed = new List<string>();
			Action<GooglePurchase> onConsumed = p => consumed.Add(p.productId);
			GoogleIABManager.consumePurchaseSucceededEvent += onConsumed;
			int recorded = StoreKit.analytics.Count;
			GoogleIAB.allowNextPurchaseForTesting();
			menu.PurchaseSelectedItem();
			PlayerLoop.RunFrames(2); // bought, then consumed
			GoogleIABManager.consumePurchaseSucceededEvent -= onConsumed;

			Assert.Equal(new[] { "gold_2" }, consumed);
			Assert.Equal(290, gold.amount);
			Assert.Single(log, l => l.StartsWith(Alert));
			CustomEvent purchase = Assert.Single(StoreKit.analytics.Skip(recorded));
			Assert.Equal("_monetization.purchase", purchase.EventType);
			Assert.Equal("gold_2", purchase.GetAttribute("_product_id"));
			Assert.Equal(240.0, purchase.GetMetric("_quantity"));
			Assert.Equal("top_bar", purchase.GetAttribute("event_path"));

			// The balance counts up to the new amount; nothing more is paid; the gold stays on sale.
			int shown = int.Parse(display.currencyCount.text);
			Assert.InRange(shown, 51, 289);
			PlayerLoop.RunSeconds(4f);
			Assert.Equal("290", display.currencyCount.text);
			Assert.Equal(290, gold.amount);
			Assert.True(menu.items[2].gameObject.activeSelf && menu.purchaseButton.activeSelf);
		}

		[Fact]
		public void ARefusedPurchaseGrantsNothing_BuyWithNothingSelectedDoesNothing()
		{
			UICurrencyDisplay display;
			UIIAPMenu menu = OpenStore(out display);
			int recorded = StoreKit.analytics.Count;

			// Billing answers as it does unless a test says otherwise: cancelled.
			menu.PurchaseSelectedItem();
			PlayerLoop.RunFrames(3);
			Assert.Contains("GoogleIAB.purchaseProduct: gold_0 cancelled", log);
			Assert.Equal(50, gold.amount);
			Assert.False(GRInAppPurchase.purchasingItem || SZ3IAP.gold[0].purchased);
			Assert.DoesNotContain(log, l => l.StartsWith(Alert));
			Assert.Equal(recorded, StoreKit.analytics.Count);

			// No item selected: nothing is asked of billing, though it would let a purchase through.
			menu.items[0].selected = false;
			GoogleIAB.allowNextPurchaseForTesting();
			menu.PurchaseSelectedItem();
			PlayerLoop.RunFrames(3);
			Assert.Single(log, l => l.StartsWith("GoogleIAB.purchaseProduct"));
			Assert.Equal(50, gold.amount);
		}

		// A free gold offer from the store settings, registered as GRInAppPurchase.Initialize does.
		static FreebieItem Freebie(FreebieType type, int amount)
		{
			var settings = new FreebieItemSettings { id = "FREE_" + type, type = type, amount = amount };
			var item = new FreebieItem(new ObfuscatedFile(GRInAppPurchase.iapFileName), settings);
			GRInAppPurchase.items.Add(item.id, item);
			return item;
		}

		[Fact]
		public void FreebiesOpenTheirPageOrPlayAVideo_ThenGiveTheirGoldOnce()
		{
			PlayerLoop.Step();
			FreebieItem facebook = Freebie(FreebieType.FACEBOOK, 5);
			FreebieItem video = Freebie(FreebieType.VIDEO, 3);

			facebook.Purchase();
			Assert.Contains("Application.OpenURL: " + FreebieItem.facebookURL, log);
			Assert.Equal(55, gold.amount);
			Assert.False(facebook.available);

			// The video freebie is offered only while a rewarded video is there; without one nothing is given.
			Assert.False(video.available);
			video.Purchase();
			PlayerLoop.RunFrames(2);
			Assert.Equal(55, gold.amount);
			HZIncentivizedAd.MakeAvailableForTesting();
			PlayerLoop.Step();
			Assert.True(video.available);
			video.Purchase();
			PlayerLoop.RunFrames(3);
			Assert.Equal(58, gold.amount);
			Assert.False(video.available);
			Assert.DoesNotContain(log, l => l.StartsWith(Alert) || l.Contains("OpenURL: " + FreebieItem.twitterURL));
		}
	}
}
