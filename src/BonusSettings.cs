/*
 * Loads bonus sets from Resources under the Bonus folder. Each set turns its weighted entries into
 * offer data, switching an entry to its replacement item once no shots remain.
 */
using System;
using UnityEngine;

[Serializable]
public class BonusItemCollection
{
	public BonusItem item;
	public BonusItem finalItemReplacement;
	public float weight;
	
	public BonusItemData GetData(LevelManager m)
	{
		// The replacement is used only when shots are used up and one is assigned; otherwise the
		// normal item is used.
		if(m.shotsRemaining <= 0 && finalItemReplacement != null)
			return finalItemReplacement.GetData(m);
		
		return item.GetData(m);
	}
}

public class BonusSettings : ScriptableObject
{
	public const string bonusDirectory = "Bonus/";
		
	public BonusItemCollection[] items;
	public string displayName;
	public Color drawColor;
	
	public static BonusSettings LoadSettings(string n)
	{
		return UnityEngine.Resources.Load(bonusDirectory + n) as BonusSettings;
	}
	
	public static BonusSettings[] LoadSettingsList()
	{
		BonusSettings[] arr = UnityEngine.Resources.LoadAll<BonusSettings>(bonusDirectory);
		
		// Slot 0 is left null, so the list starts with an empty choice and each loaded set sits
		// one index later.
		BonusSettings[] r = new BonusSettings[arr.Length + 1];
		r[0] = null;
		for(int i = 1;i < r.Length;++i)
			r[i] = arr[i - 1];
		return r;
	}
	
	public BonusItemData[] GetData(LevelManager m)
	{
		// One data entry per configured item, in the same order.
		BonusItemData[] arr = new BonusItemData[items.Length];
		
		for(int i = 0;i < arr.Length;++i)
			arr[i] = items[i].GetData(m);
		
		return arr;
	}
}
