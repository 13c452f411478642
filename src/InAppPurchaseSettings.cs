/*
 * Serializable configuration for purchasable items and freebies, kept in one ScriptableObject
 * asset loaded from Resources. Each purchase item holds a store identifier per platform plus a
 * test one, default and test display info, an icon, an amount and a consumable flag.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RetrievedInfo
{
    public string title;
    public string price;
    public string description;
    public string currencyCode;
}

[System.Serializable]
public class IAPItemSettings
{
    public string id;
	public string testIdentifier;
	public string iOSIdentifier;
	public string androidIdentifier;
	public string amazonIdentifier;
    public RetrievedInfo defaultSettings;
    public RetrievedInfo testSettings;
    public Sprite icon;
    public int amount;
    public bool consumable;
}

[System.Serializable]
public class FreebieItemSettings
{
    public string id;
    public FreebieType type;
    public string title;
    public string description;
    public string buyText;
    public Sprite icon;
    public int amount;
}
    
public class InAppPurchaseSettings : ScriptableObject
{
    public const string path = "IAP/IAPSettings";
	
	public IAPItemSettings[] items;
    public FreebieItemSettings[] freebies;
    
	public static InAppPurchaseSettings Load()
	{
		// Yields null both when nothing exists at the path and when the asset there is of another
		// type, so callers must check the result.
		InAppPurchaseSettings temp = Resources.Load(path) as InAppPurchaseSettings;
		
		if(temp == null)
		{
			Debug.LogWarning("No iap settings scriptable object!");
		}
		
		return temp;
	}
}
