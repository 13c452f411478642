/*
 * Offers the common static backend surface. Every method body is empty and it never invokes its
 * callbacks, though allowRestoreTransactions is true.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GRInAppPurchaseIOS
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
	}


	public static void UnInitialize()
	{
	}
	#endregion
	
	#region InAppPurchasing
	public static void RequestProductData()
	{
	}
	
	public static void PurchaseItem(IAPItem item)
	{
	}
	
	public static void RestoreCompletedTransactions()
	{	
	}
	#endregion
}
