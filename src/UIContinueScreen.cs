/*
 * Offers a continue after a lost level. Show keeps the item only when continues are unlocked and
 * sets the close button and cost text from that. Purchase makes a platform Java call and closes
 * with the purchase callback. Close may first show a consolation crate.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIContinueScreen : UIPopup
{
	public Button closeButton;
	public Text cost;
	public GameObject icon;

	protected Action _onPurchase;
	protected int _usedContinues;
	protected float _goalPercentage;
	protected IncrementalCurrencyItem _item;
	
	public void Show(IncrementalCurrencyItem item, int usedContinues, float goalPercentage, Action purchaseCallback, Action declineCallback)
	{
		Debug.Log("eldario: UIContinueScreen  Show aa ");

		_onPurchase = purchaseCallback;
		// With continues locked _item is null, which hides the close button and makes Close return
		// without doing anything.
		_item = _TEMP_Progress.progress.unlockedContinue ? item : null;
		_usedContinues = usedContinues;
		_goalPercentage = goalPercentage;

		if (_item != null) {
			closeButton.gameObject.SetActive(true);
			cost.text = "看视频领取";
			icon.SetActive(false);
		} else {
			closeButton.gameObject.SetActive(false);
			cost.text = Language.Get("FREE");
		}

		Show(null, declineCallback, 0);
	}
	
	public void Purchase()
	{
		Debug.Log("eldario: UIRewind  Purchase sdfsad ");
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
		jc.CallStatic ("showPosAds", "videomorechance", "UIContinueScreen Purchase  videomorechance dsad232");
		
		ClosePopup(_onPurchase);
	}
	
	public override void Close()
	{
		if (_item == null) {
			return;
		}

		// A crate drops only when the refill cost exceeds current gold and goal progress is above
		// 90%; e.g. cost 50, gold 30 and 0.95 drop one.
		LootCrate c = (_item.GetTotalRefillCost(_usedContinues) > _TEMP_Progress.progress.gold.amount && _goalPercentage > 0.9f) ? LootCrateManager.DropLevelLoseCrate() : null;
		if(c != null) {
			// base.Close is handed to the crate popup rather than called here.
			UIPersistentElements.instance.cratePopup.Show(c, null, base.Close, true);
		}
		else {
			base.Close();
		}
	}

	protected override void ClosePopup(Action callback)
	{
		// Clearing _item makes any later Close return early.
		_onPurchase = null;
		_item = null;
		
		base.ClosePopup(callback);
	}
}
