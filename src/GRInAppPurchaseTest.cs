/*
 * Simulates a store backend: each request is handed to CoroutineHelper.ExecuteCoroutine as a
 * coroutine that waits a frame plus a fixed real-time delay, then answers through the callbacks a
 * real backend uses. Product data comes from each setting's test fields, purchases always succeed,
 * and restore reports every non-consumable as purchased. Initialize must run first, since all
 * answers read the stored settings.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GRInAppPurchaseTest
{
	#region Constants
	public const bool allowRestoreTransactions = true;
	#endregion

	#region Events
	public static Action<List<LoadedIAPData>> OnRequestProducts;
	public static Action<string, string, string, string> OnPurchase;
	public static Action<bool> OnRestoreTransactions;
	#endregion

	#region Settings
	protected static IAPItemSettings[] _itemSettings;
	#endregion

	#region Initialization
	public static void Initialize(IAPItemSettings[] items)
	{
		_itemSettings = items;
	}

	public static void UnInitialize()
	{

	}
	#endregion
	
	#region InAppPurchasing
	public static void RequestProductData()
	{
		CoroutineHelper.ExecuteCoroutine(DelayedRequest());
	}
	
	public static void PurchaseItem(IAPItem item)
	{
		CoroutineHelper.ExecuteCoroutine(DelayedPurchase(item));
	}
	
	public static void RestoreCompletedTransactions()
	{
		CoroutineHelper.ExecuteCoroutine(DelayedRestore());
	}
	#endregion

	#region Testing
	protected static IEnumerator DelayedRequest()
	{
		yield return null;

		// Uses unscaled real time, so the three-second wait also passes while Time.timeScale is
		// zero.
		float endTime = Time.realtimeSinceStartup + 3f;

		while(Time.realtimeSinceStartup < endTime)
		{
            yield return null;
		}

		List<LoadedIAPData> productData = new List<LoadedIAPData>(_itemSettings.Length);

		for(int i=0; i<_itemSettings.Length; i++)
		{
			IAPItemSettings settings = _itemSettings[i];

            // buyText is left unset, so IAPItem.OnDataLoaded keeps the item's existing buy text.
            LoadedIAPData data = new LoadedIAPData();

			data.id = settings.id;
			data.productIdentifier = settings.testIdentifier;
			data.title = settings.testSettings.title;
			data.price = settings.testSettings.price;
			data.description = settings.testSettings.description;
			data.currencyCode = settings.testSettings.currencyCode;

			productData.Add(data);
		}

		if (OnRequestProducts != null)
			OnRequestProducts(productData);
	}

	protected static IEnumerator DelayedPurchase(IAPItem item)
	{
		yield return null;

        float endTime = Time.realtimeSinceStartup + 1f;

		while(Time.realtimeSinceStartup < endTime)
		{
            yield return null;
		}

        // Always reports success with null receipt, signature and transaction id.
        if (OnPurchase != null)
            OnPurchase(item.id, null, null, null);
    }

	protected static IEnumerator DelayedRestore()
	{
		yield return null;

		float endTime = Time.realtimeSinceStartup + 1f;

		while(Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}

		for (int i = 0; i < _itemSettings.Length; i++)
		{
			// Only non-consumables are re-reported before the restore result.
			if (_itemSettings[i].consumable)
				continue;

			if (OnPurchase != null)
			{
				OnPurchase(_itemSettings[i].id, null, null, null);
			}

		}

		if (OnRestoreTransactions != null)
			OnRestoreTransactions(true);
	}
	#endregion
}
