/*
 * Base store item with display fields and a purchased flag persisted in a shared file under the
 * item id plus "_purchased". Subclasses supply availability and Purchase, and PurchaseComplete
 * records the result.
 */
using System;
using UnityEngine;

public class StoreItem
{
	#region Public Properties
	public string id { get; protected set; }
	
	public string title { get; protected set; }
	public string description { get; protected set; }
	
	public int amount { get; protected set; }
	public string buyText { get; protected set; }
	
	public Sprite icon { get; protected set; }
	#endregion

	#region PrivatePropertiesAndFunctions
	public bool purchased { get; protected set; }

	protected ObfuscatedFile _file;

	public event Action onPurchased;
	#endregion

	#region Constructor
	public StoreItem(ObfuscatedFile f, string i)
	{
		id = i;
		_file = f;

		// Example: id "gems_small" reads key "gems_small_purchased", which is false when absent.
		purchased = _file.GetBool(id + "_purchased", false);
	}
	#endregion

	#region Object Functions
	public virtual bool available { get { return true; } }

	public virtual void Purchase()
	{
		// Override
	}

	public virtual void PurchaseComplete()
	{
		purchased = true;

		// Saved before onPurchased fires, so listeners that read the file see the purchase. Repeat
		// calls rewrite the same true value.
		_file.SetBool(id + "_purchased", purchased);
		_file.Save();

		if (onPurchased != null)
			onPurchased();
	}
	#endregion
}
