/*
 * Represents a paid store item that starts from default settings and becomes purchasable once
 * store data is loaded. Purchase defers to GRInAppPurchase, which later calls PurchaseComplete.
 */
using System;
using UnityEngine;

public class IAPItem : StoreItem
{
	#region Public Properties
	public string productIdentifier { get; protected set; }

	public string price { get; protected set; }
	public string currencyCode { get; protected set; }

	public bool consumable { get; protected set; }
	#endregion

	#region Object Properties
	/// <summary>
	/// Not available until OnDataLoaded runs. After that, consumables stay available and others
	/// only until purchased.
	/// </summary>
	public override bool available { get { return _loaded && (consumable || !purchased); } }
	#endregion

	#region PrivateProperties
	protected bool _loaded;
	#endregion

	#region Constructor
	public IAPItem(ObfuscatedFile f, IAPItemSettings settings) : base(f, settings.id)
	{
		title = settings.defaultSettings.title;
		price = settings.defaultSettings.price;
		description = settings.defaultSettings.description;
		currencyCode = settings.defaultSettings.currencyCode;
		amount = settings.amount;
		icon = settings.icon;
		consumable = settings.consumable;

		// The default buy text joins code and price with no space: "USD" and "0.99" give
		// "USD0.99".
		buyText = currencyCode + price;

		_loaded = false;
	}
	#endregion

	#region Object Functions
	public void OnDataLoaded(LoadedIAPData data)
	{
		// Only non-empty fields overwrite current values. buyText is not rebuilt from a new price;
		// it changes only when the data brings its own.
		if (!string.IsNullOrEmpty(data.productIdentifier))
			productIdentifier = data.productIdentifier;

		if (!string.IsNullOrEmpty(data.title))
			title = data.title;

		if (!string.IsNullOrEmpty(data.price))
			price = data.price;

		if (!string.IsNullOrEmpty(data.description))
			description = data.description;

		if (!string.IsNullOrEmpty(data.currencyCode))
			currencyCode = data.currencyCode;

		if (!string.IsNullOrEmpty(data.buyText))
			buyText = data.buyText;

		_loaded = true;
	}

	public override void Purchase()
	{
		GRInAppPurchase.PurchaseIAPItem(this);
	}
	#endregion
}
