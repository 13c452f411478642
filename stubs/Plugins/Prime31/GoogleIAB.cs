// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// This stub keeps only four of the plugin's purchase fields. Fields such as purchaseToken,
	/// purchaseTime and purchaseState are absent.
	/// </summary>
	public class GooglePurchase
	{
		public string orderId;
		public string productId;
		public string originalJson;
		public string signature;
	}

	public class GoogleSkuInfo
	{
		public string title;
		public string price;
		public string description;
		public string productId;
		public string priceCurrencyCode;
		public long priceAmountMicros;
	}

	public static class GoogleIAB
	{
		static bool _initialized;
		static bool _allowNextPurchase;
		static int _orderCount;
		static readonly List<GooglePurchase> _unconsumed = new List<GooglePurchase>();

		// Test-only: the next purchaseProduct succeeds instead of failing as cancelled.
		public static void allowNextPurchaseForTesting()
		{
			_allowNextPurchase = true;
		}

		/// <summary>
		/// Here the result is only logged and no event is raised. The plugin reports it through
		/// GoogleIABManager's billingSupportedEvent or billingNotSupportedEvent.
		/// </summary>
		public static void init(string publicKey)
		{
			_initialized = !string.IsNullOrEmpty(publicKey);
			Debug.Log("GoogleIAB.init: billing " + (_initialized ? "ready" : "not available (no public key)"));
		}

		// One entry per asked SKU (title = the SKU, no price) and no purchases.
		public static void queryInventory(string[] skus)
		{
			if (!_initialized || skus == null)
			{
				GoogleIABManager.QueryInventoryFailed("Billing is not initialized or no SKUs were asked");
				return;
			}

			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>(skus.Length);
			for (int i = 0; i < skus.Length; i++)
			{
				GoogleSkuInfo info = new GoogleSkuInfo();
				info.productId = skus[i];
				info.title = skus[i];
				info.description = string.Empty;
				info.price = string.Empty;
				info.priceCurrencyCode = string.Empty;
				infos.Add(info);
			}
			GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), infos);
		}

		public static void purchaseProduct(string sku)
		{
			if (!_allowNextPurchase || !_initialized)
			{
				Debug.Log("GoogleIAB.purchaseProduct: " + sku + " cancelled");
				GoogleIABManager.PurchaseFailed("User cancelled", -1005);
				return;
			}

			_allowNextPurchase = false;
			_orderCount++;

			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchase.orderId = "GPA.TEST-" + _orderCount.ToString("D4");
			purchase.originalJson = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "orderId", purchase.orderId }, { "productId", sku }, { "purchaseState", 0 } });
			purchase.signature = string.Empty;
			_unconsumed.Add(purchase);

			Debug.Log("GoogleIAB.purchaseProduct: " + sku + " purchased, order " + purchase.orderId);
			GoogleIABManager.PurchaseSucceeded(purchase);
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = _unconsumed.Find(p => p.productId == sku);
			if (purchase == null)
			{
				GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku);
				return;
			}

			_unconsumed.Remove(purchase);
			GoogleIABManager.ConsumePurchaseSucceeded(purchase);
		}
	}

	// Events are raised on the next frame.
	public static class GoogleIABManager
	{
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { NextFrame.Run(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }); }
		internal static void QueryInventoryFailed(string error) { NextFrame.Run(() => { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }); }
		internal static void PurchaseSucceeded(GooglePurchase p) { NextFrame.Run(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }); }
		internal static void PurchaseFailed(string error, int response) { NextFrame.Run(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }); }
		internal static void ConsumePurchaseSucceeded(GooglePurchase p) { NextFrame.Run(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }); }
		internal static void ConsumePurchaseFailed(string error) { NextFrame.Run(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }); }
	}
}
