/*
 * Shows an offer for one loot crate and closes when the crate is bought or expires. Show
 * subscribes OnPurchased to the crate item's onPurchased event, and ClosePopup unsubscribes it and
 * clears _crate, which stops Update's per-frame countdown and expiry check. OnBuyClicked only
 * starts the purchase, and the popup closes once the item reports it, passing on the callback
 * given to Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILootCratePopup : UIPopup
{
	public Text price;
	public Text amount;
	public Image image;
	public GameObject purchaseButton;
	public UIDateTime crateTime;
	public TweenVisible background;

	protected LootCrate _crate;
	protected System.Action _purchaseCallback;

	protected void Update()
	{
		if(_crate == null)
			return;

		if(_crate.expired)
		{
			ClosePopup(_closeCallback);
			return;
		}

		crateTime.UpdateTime(_crate.timeRemaining);

		// The purchase button and price appear once the item becomes available while the popup is
		// open.
		if(!purchaseButton.activeSelf && _crate.item.available)
		{
			purchaseButton.SetActive(true);
			price.text = Language.Get("OPEN") + " - " + _crate.item.buyText;
		}
	}

	public void Show(LootCrate crate, System.Action onPurchased, System.Action onClosed, bool showBackground = false)
	{
		_crate = crate;
		_crate.item.onPurchased += OnPurchased;

		_purchaseCallback = onPurchased;
		purchaseButton.SetActive(_crate.item.available);
		image.sprite = crate.item.icon;
		amount.text = crate.item.amount.ToString();
		crateTime.SetPrefix(Language.Get("EXPIRES_IN") + ": ");

		if(showBackground)
		{
			background.Show();
		}

		if(_crate.item.available)
		{
			price.text = Language.Get("OPEN") + " - " + _crate.item.buyText;
		}

		base.Show(null, onClosed);
	}

	public void OnBuyClicked()
	{
		_crate.item.Purchase();
	}

	protected void OnPurchased()
	{
		ClosePopup(_purchaseCallback);
	}

	protected override void ClosePopup (System.Action callback)
	{
		_crate.item.onPurchased -= OnPurchased;
		_crate = null;
		_purchaseCallback = null;
		
		background.Hide();

		base.ClosePopup (callback);
	}
}
