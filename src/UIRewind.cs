/*
 * Popup offering a rewind. Show stores the purchase callback and keeps the item only once rewind
 * is unlocked: with an item the close button appears, the cost shows a fixed video caption and the
 * icon is hidden; without one the close button is hidden and the cost shows the localized FREE
 * text. Purchase calls showPosAds on an Android Java class and then closes with the purchase
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewind : UIPopup
{
	public Button closeButton;
	public Text cost;
	public GameObject icon;

	protected System.Action _onPurchase;
	protected CurrencyItem _item;


	// ============================================
	// METHODS
	// ============================================

	public void Show(CurrencyItem item, System.Action purchaseCallback, System.Action declineCallback)
	{
		Debug.Log("eldario: UIRewind  Show dsf232 ");
		_onPurchase = purchaseCallback;
		_item = !_TEMP_Progress.progress.unlockedRewind ? null : item;
		if(_item != null)
		{
			closeButton.gameObject.SetActive(true);
			cost.text = "看视频领取";
			icon.SetActive(false);
		}
		else
		{
			closeButton.gameObject.SetActive(false);
			cost.text = Language.Get("FREE");
		}
		Show(null, declineCallback);
	}

	public void Purchase()
	{
		Debug.Log("eldario: UIRewind  Purchase sdfsad ");

		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
		object[] arguments = {  "videomorechance", "UIRewind Purchase  videomorechance dsad232" };
		jc.CallStatic("showPosAds", arguments);

		ClosePopup(_onPurchase);
	}


	// ============================================
	// OVERRIDES
	// ============================================

	public override void Close()
	{
		Debug.Log("eldario: UIRewind  Close sdf2323 ");
		// With no item the popup cannot be dismissed this way, in line with the hidden close
		// button.
		if(_item == null)
			return;
		base.Close();
	}


	// ============================================
	// PROTECTED METHODS
	// ============================================

	protected override void ClosePopup(System.Action callback)
	{
		_onPurchase = null;
		_item = null;
		base.ClosePopup(callback);
	}
}
