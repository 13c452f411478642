/*
 * Exposes the same static surface as the other store backends, with store response-status,
 * fulfillment-result and product-type strings as constants. Initialize, UnInitialize,
 * RequestProductData and PurchaseItem have empty bodies, and this class never invokes
 * OnRequestProducts or OnPurchase.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GRInAppPurchaseAmazon
{
	#region Constants
	public const string successfulResponseStatus = "SUCCESSFUL";
	public const string notSupportedResponseStatus = "NOT_SUPPORTED";
	public const string failedResponseStatus = "FAILED";
	public const string alreadyPurchasedResponseStatus = "ALREADY_PURCHASED";

	public const string fulfilledFulfillmentResult = "FULFILLED";
	public const string unavailableFulFillmentResult = "UNAVAILABLE";

	public const string consumableProductType = "CONSUMABLE";
	public const string entitledProductType = "ENTITLED";
	public const string subscriptionProductType = "SUBSCRIPTION";

	public const bool allowRestoreTransactions = false;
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
	}


	public static void UnInitialize()
	{
	}


	public static void RequestProductData()
	{
	}


	public static void PurchaseItem(IAPItem item)
	{
	}


	/// <summary>
	/// Reports a successful restore immediately without contacting any store.
	/// </summary>
	public static void RestoreCompletedTransactions()
	{
		if (OnRestoreTransactions != null)
			OnRestoreTransactions(true);
	}
	#endregion
}
