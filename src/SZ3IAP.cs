/*
 * Connects the gold packs and loot crate to the in-app purchase layer and tells refresh listeners
 * when products load or a purchase completes. Initialize runs once. It subscribes to product and
 * purchase events before initializing the purchase layer, then looks up five gold items by id and
 * the loot crate.
 */
using System;
using UnityEngine;

public class SZ3IAP
{
    public const string goldIdBase = "GOLD_";
    public const int goldCount = 5;
    public const string lootCrateId = "LOOT_CRATE";
    
    private static event Action _onRefresh;
    public static event Action onRefresh { add { _onRefresh += value; } remove { _onRefresh -= value; } }
    
    public static StoreItem[] gold { get; protected set; }
    public static StoreItem lootCrate { get; protected set; }
    public static bool initialized { get; protected set; }
    
    public static string iapPath;
    public static int iapAmount;
    
    public static void Initialize()
    {
        if (initialized)
            return;
        initialized = true;
        
        GRInAppPurchase.OnProductsRequested += OnProductsRequested;
        GRInAppPurchase.OnItemPurchased += OnItemPurchased;
        
        GRInAppPurchase.Initialize();
        
        gold = new StoreItem[SZ3IAP.goldCount];
        for (int i = 0; i < gold.Length; i++)
        {
            // Gold item ids run from GOLD_0 to GOLD_4.
            gold[i] = GRInAppPurchase.items[goldIdBase + i];
        }
        lootCrate = GRInAppPurchase.items[lootCrateId];
    }
    
    protected static void OnProductsRequested(bool success)
    {
        if (_onRefresh != null)
            _onRefresh();
    }
    
    protected static void OnItemPurchased(StoreItem item, string receipt, string signature, string transactionID)
	{
        if (item != null)
        {
            // Any non-null item credits its amount, but only an IAPItem triggers the analytics
            // event and the alert.
            _TEMP_Progress.progress.gold.Give(item.amount);
            
            // show popup
            IAPItem realItem = item as IAPItem;
            if (realItem != null)
            {
                string title = Language.Get("PURCHASE_COMPLETE");
                string message = Language.Get("GOLD_ADDED");
                string button = Language.Get("CONTINUE");
                SZ3Analytics.PurchaseEvent(item.amount, realItem.productIdentifier,
					decimal.Parse(realItem.price), realItem.currencyCode,
					receipt, signature, transactionID, iapPath);
                EtceteraAndroid.showAlert(title, message, button);
            }
        }
        
        // Listeners are notified even when the purchase returned no item.
        if (_onRefresh != null)
            _onRefresh();
	}
}
