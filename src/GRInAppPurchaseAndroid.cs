/*
 * Provides the Google Play billing backend on the Prime31 GoogleIAB plugin, translating its events
 * into the three Action callbacks that GRInAppPurchase assigns. Initialize subscribes to the
 * plugin's events, keeps the item settings and starts billing with the assembled public key. Those
 * settings must be set before RequestProductData or any callback, because every lookup maps a
 * store product id back to a setting's androidIdentifier. Consumable purchases are consumed first
 * and reported only when consumption succeeds; non-consumables are reported at once, and failures
 * report all-null arguments.
 */
using System;
using System.Collections.Generic;

using Prime31;

using UnityEngine;

public class GRInAppPurchaseAndroid
{
	#region Constants
	public const bool allowRestoreTransactions = false;

	protected const string keyPart3 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PART_3";
	protected const string keyPart5 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PART_5";
	protected const string keyPart6 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PART_6";
	protected const string keyPart1 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PART_1";
	protected const string keyPart2 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PART_2";
	protected const string keyPart4 = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PART_4";

	protected const string nameRemoval = "(Adventure Beaks)";
	#endregion
	
	#region Events
	public static Action<List<LoadedIAPData>> OnRequestProducts;
	public static Action<string, string, string, string> OnPurchase;
	public static Action<bool> OnRestoreTransactions;
	#endregion
	
	#region Settings
	protected static IAPItemSettings[] _itemSettings;
	#endregion
	
	#region InAppPurchasing
	public static void Initialize(IAPItemSettings[] items)
	{
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySuccessful;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumeFailed;

		_itemSettings = items;

		// The key parts are joined in numeric order, not declaration order.
		GoogleIAB.init(keyPart1+keyPart2+keyPart3+keyPart4+keyPart5+keyPart6);
	}

	/// <summary>
	/// Detaches exactly the handlers Initialize attached; calling Initialize again without this
	/// would subscribe each handler twice.
	/// </summary>
	public static void UnInitialize()
	{
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySuccessful;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumeSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent -= OnConsumeFailed;
	}
	
	public static void RequestProductData()
	{
		string[] itemIDs = new string[_itemSettings.Length];

		for(int i=0; i<itemIDs.Length; i++)
		{
			itemIDs[i] = _itemSettings[i].androidIdentifier;
		}

		GoogleIAB.queryInventory(itemIDs);
	}
	
	public static void PurchaseItem(IAPItem item)
	{
		// productIdentifier is filled only by OnDataLoaded when the store returned the product. An
		// unloaded item therefore fails at once through the normal failure path, which also clears
		// GRInAppPurchase's in-flight flag.
		if (string.IsNullOrEmpty(item.productIdentifier))
		{
			OnPurchaseFailed("store item not loaded", 0);
			
			return;
		}

		GoogleIAB.purchaseProduct(item.productIdentifier);
	}
	
	public static void RestoreCompletedTransactions()
	{
		if (OnRestoreTransactions != null)
			OnRestoreTransactions(true);
	}
	#endregion
	
	#region Native Callbacks
	protected static void OnQueryInventorySuccessful(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		List<LoadedIAPData> newData = new List<LoadedIAPData>(products.Count);

		for (int i=0; i<products.Count; i++)
		{
			GoogleSkuInfo info = products[i];
			
			LoadedIAPData data = new LoadedIAPData();
			
			data.productIdentifier = info.productId;
			// Strips a fixed name suffix from store titles.
			data.title = info.title.Replace(nameRemoval, string.Empty);
			// Converts micros to units: 990000 becomes 0.99f, rendered with float.ToString.
			data.price = (((float)info.priceAmountMicros) / 1000000.0f).ToString();
			data.description = info.description;
			data.currencyCode = info.priceCurrencyCode;
			data.buyText = info.price;
			
			data.id = null;
			
			for(int j=0; j<_itemSettings.Length; j++)
			{
				if (_itemSettings[j].androidIdentifier != data.productIdentifier)
					continue;
				
				data.id = _itemSettings[j].id;
				
				break;
			}
			
			// Store products matching no androidIdentifier are dropped from the report.
			if (!string.IsNullOrEmpty(data.id))
			{
				newData.Add(data);
			}
		}
		
		if (OnRequestProducts != null)
			OnRequestProducts(newData);

		// Owned purchases are replayed only after products are reported, so GRInAppPurchase has
		// already handled the product data. Unconsumed consumables get consumed and granted here.
		for (int i=0; i<purchases.Count; i++)
		{
			OnPurchaseSucceeded(purchases[i]);
		}
	}
	
	protected static void OnQueryInventoryFailed(string error)
	{
		Debug.Log("Failed to retreive Android products: " + error);

		if (OnRequestProducts != null)
			OnRequestProducts(null);
	}

	protected static void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		IAPItemSettings settings = null;

		for(int i=0; i<_itemSettings.Length; i++)
		{
			if (_itemSettings[i].androidIdentifier != purchase.productId)
				continue;

			settings = _itemSettings[i];
			
			break;
		}

		// A product with no matching setting is dropped without any callback.
		if (settings == null)
			return;

		if (!settings.consumable)
		{
			if (OnPurchase != null)
				OnPurchase(settings.id, purchase.originalJson, purchase.signature, purchase.orderId);

			return;
		}

		// Reporting waits for OnConsumeSucceeded, so a consumable is granted only once the store
		// has consumed it.
		GoogleIAB.consumeProduct(purchase.productId);
	}
	
	protected static void OnPurchaseFailed(string error, int id)
	{
		Debug.Log("Failed to purchase Android product: " + error);

		if (OnPurchase != null)
			OnPurchase(null, null, null, null);
	}
	
	protected static void OnConsumeSucceeded(GooglePurchase purchase)
	{
		IAPItemSettings settings = null;
		
		for(int i=0; i<_itemSettings.Length; i++)
		{
			if (_itemSettings[i].androidIdentifier != purchase.productId)
				continue;
			
			settings = _itemSettings[i];
			
			break;
		}

		if (OnPurchase != null)
			OnPurchase(settings.id, purchase.originalJson, purchase.signature, purchase.orderId);
	}
	
	protected static void OnConsumeFailed(string error)
	{
		Debug.Log("Failed to consume Android product: " + error);

		if (OnPurchase != null)
			OnPurchase(null, null, null, null);
	}
	#endregion
}
