/*
 * Acts as the central store: Initialize builds one dictionary of paid and free items keyed by id,
 * hooks the Android backend's callbacks and starts loading product data. Product data arrives in
 * OnRequestProducts and is pushed into each IAPItem. Every purchase outcome, whether from the
 * backend or from GetFreebie, funnels through OnPurchase, which marks the item purchased and
 * raises OnItemPurchased. The purchasingItem flag allows one purchase in flight at a time and is
 * cleared only by OnPurchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GRInAppPurchase
{
	#region Constants
	public const string iapFileName = "coreyFeldman";
	#endregion

	#region Settings
	protected static InAppPurchaseSettings _settings;
	#endregion

	#region Public Properties
	public static bool initialized { get; protected set; }

	public static bool itemsLoaded { get; protected set; }
	public static bool loadingItems { get; protected set; }

	public static bool purchasingItem { get; protected set; }

	public static Dictionary<string, StoreItem> items { get; protected set; }
	#endregion

	#region Events
	public static event Action<bool> OnProductsRequested;
	public static event Action<bool> OnTransactionsRestored;
    
	public static event Action<StoreItem, string, string, string> OnItemPurchased;
	#endregion

	#region Object Properties
	public static bool allowRestoreTransactions { get { return false; } }
	#endregion

	#region Private Variables
	protected static ObfuscatedFile _file;
	#endregion

	#region Initialization
	public static void Initialize()
	{
		if (initialized)
			return;

		initialized = true;

		_file = new ObfuscatedFile(iapFileName);
		_settings =	InAppPurchaseSettings.Load();

		// Add throws if an id appears twice across items and freebies.
		items = new Dictionary<string, StoreItem>(_settings.items.Length);

		for (int i = 0; i < _settings.items.Length; i++)
		{
			items.Add(_settings.items[i].id, new IAPItem(_file, _settings.items[i]));
		}

		for (int i = 0; i < _settings.freebies.Length; i++)
		{
			items.Add(_settings.freebies[i].id, new FreebieItem(_file, _settings.freebies[i]));
		}

		GRInAppPurchaseAndroid.OnRequestProducts = OnRequestProducts;
		GRInAppPurchaseAndroid.OnPurchase = OnPurchase;
		GRInAppPurchaseAndroid.OnRestoreTransactions = OnRestoreTransactions;

		GRInAppPurchaseAndroid.Initialize(_settings.items);

		LoadItems();
	}

	public static void LoadItems()
	{
		// A failed load leaves itemsLoaded false, so a later call can retry. Meanwhile
		// loadingItems blocks duplicate requests until OnRequestProducts answers.
		if (itemsLoaded)
		{
			return;
		}

		if (loadingItems)
		{
			return;
		}

		loadingItems = true;

		GRInAppPurchaseAndroid.RequestProductData();
	}

	public static void PurchaseIAPItem(IAPItem item)
	{
		if (purchasingItem)
			return;

		purchasingItem = true;

		GRInAppPurchaseAndroid.PurchaseItem(item);
	}

	public static void GetFreebie(FreebieItem item)
	{
		if (purchasingItem)
			return;

		purchasingItem = true;

		if (item != null)
		{
			OnPurchase(item.id, null, null, null);
		}
		else
		{
			OnPurchase(null, null, null, null);
		}
	}

	public static void RestoreTransactions()
	{
		GRInAppPurchaseAndroid.RestoreCompletedTransactions();
	}
	#endregion

	#region InAppPurchasing
	protected static void OnRequestProducts(List<LoadedIAPData> data)
	{
		loadingItems = false;

		// Null data means the query failed: loadingItems is still cleared and listeners receive
		// false.
		if (data != null)
		{
			itemsLoaded = true;

			for (int i = 0; i < data.Count; i++)
			{
				(items[data[i].id] as IAPItem).OnDataLoaded(data[i]);
			}
		}

		if (OnProductsRequested != null)
			OnProductsRequested(itemsLoaded);
	}

	protected static void OnPurchase(string id, string receipt, string signature, string transactionID)
	{
		// Captures whether this result answers a purchase started here, before the flag is
		// cleared.
		bool wasPurchased = purchasingItem;

		purchasingItem = false;

		if (string.IsNullOrEmpty(id) || !items.ContainsKey(id))
		{
			if (OnItemPurchased != null)
				OnItemPurchased(null, receipt, signature, transactionID);

			return;
		}

		IAPItem item = items[id] as IAPItem;

		// An owned non-consumable replayed by the store with no purchase pending is ignored, so it
		// is not granted twice. Example: a startup inventory query reports an item already saved
		// as purchased; wasPurchased is false, so nothing fires. Freebies are not IAPItems, so the
		// cast gives null and they always complete.
		if (item != null && item.purchased && !item.consumable && !wasPurchased)
			return;

		items[id].PurchaseComplete();

		if (OnItemPurchased != null)
			OnItemPurchased(items[id], receipt, signature, transactionID);
	}

	protected static void OnRestoreTransactions(bool success)
	{
		if (OnTransactionsRestored != null)
			OnTransactionsRestored(success);
	}
	#endregion
}
