/*
 * Popup for refilling energy. Update hides the purchase and request buttons while energy is full.
 * Show sets the cost label from whether the refill was already used, and dims the background
 * unless a Show call turned that off for one showing. Purchase calls Cheat the first time and a
 * purchase afterwards, making a platform ad call if that purchase fails, then closes. RequestLives
 * logs in to Facebook first if needed, and the request list opens when friends refresh while the
 * popup is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIEnergyPopup : UIPopup
{
	public UIEnergyDisplay energyDisplay;
	public UIRequestLives requestLives;
	public Text cost;
	public GameObject image;
	public GameObject purchaseButton;
	public GameObject requestButton;
	public TweenVisible backgroundDim;
	public Toggle notifyFull;
	
	protected bool _dimBackground;
	protected string _path;

	protected override void Start()
	{
		base.Start();
		
		energyDisplay.Initialize(_TEMP_Progress.energy);
		_dimBackground = true;

		SZ3Facebook.onFriendsRefreshed += OnFacebookFriendsRefreshed;
	}

	private void OnDestroy()
	{
		SZ3Facebook.onFriendsRefreshed -= OnFacebookFriendsRefreshed;
	}

	private void Update()
	{
		bool full = _TEMP_Progress.energy.energyFull;
		// Toggling only on a mismatch avoids calling SetActive every frame.
		if(full == purchaseButton.activeSelf) {
			purchaseButton.SetActive(!full);
		}
		
		if(full == requestButton.activeSelf) {
			requestButton.SetActive(!full);
		}
	}

	public void Show(string path)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");

		jc.CallStatic ("logi", "UIEnergyPopup Show  11 sd2231");
		
		_path = path;
		notifyFull.isOn = SZ3Notifications.sendLivesNotification;
		Show(null, null, 0);
	}
	
	public void Show(bool dimBg, string path)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");

		jc.CallStatic ("logi", "UIEnergyPopup Show 22 sd3232");
		_path = path;
		// This override lasts one showing, because Hide resets _dimBackground to true.
		_dimBackground = dimBg;
		notifyFull.isOn = SZ3Notifications.sendLivesNotification;
		Show(null, null, 0);
	}
	
	public override void Show(Action callback, float additionalDelay)
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
		jc.CallStatic ("logi", "UIEnergyPopup Show 33 sd4r43");

		bool usedRefill = _TEMP_Progress.progress.usedRefill;
		// Once the refill has been used, the fixed label replaces refillCost; otherwise the
		// localized FREE text stays.
		cost.text = usedRefill ? _TEMP_Progress.energy.refillCost.ToString() : Language.Get("FREE");

		if(usedRefill) {
			cost.text =  "看视频领取";
		}
		
		notifyFull.isOn = SZ3Notifications.sendLivesNotification;
		
		if(_dimBackground) {
			backgroundDim.Show();
		}
		
		base.Show(callback, additionalDelay);
	}
	
	public override void Hide(Action callback, float additionalDelay)
	{
		if(_dimBackground) {
			backgroundDim.Hide();
		}
		_dimBackground = true;
		
		base.Hide(callback, additionalDelay);
	}
	
	public void Purchase()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
		jc.CallStatic ("logi", "UIEnergyPopup Purchase 33 sad23233");
		// Energy before the purchase is captured for the analytics event.
		int energy = _TEMP_Progress.energy.energy;
		if(_TEMP_Progress.progress.usedRefill) {
			// A purchase returning false triggers the ad call instead of logging gold spent.
			if(!_TEMP_Progress.energy.Purchase()) {
				jc.CallStatic("showPosAds", "videomorechance", "UIEnergyPopup Purchase  videomorechance sdsa32");
			}
			else {
				SZ3Analytics.GoldSpentEvent(_TEMP_Progress.energy.refillCost, _TEMP_Progress.progress.gold.amount, _TEMP_Progress.progress.currentLevel, energy, _path + "_energy");
			}
		}
		else {
			_TEMP_Progress.energy.Cheat();
		}
		// UseRefill is called on both paths, including a failed purchase.
		_TEMP_Progress.progress.UseRefill();

		Close();
	}

	public void RequestLives()
	{
		if(!GRFacebook.loggedIn) {
			// The login source is the popup's path plus a suffix; the request list opens later
			// through the friends-refreshed event.
			SZ3Facebook.Login(_path + "_request_lives");
		}
		else {
			requestLives.Show();
		}
	}
	
	public void OnNotifyFullClicked()
	{
		SZ3Notifications.sendLivesNotification = notifyFull.isOn;
	}
	
	protected void OnFacebookFriendsRefreshed()
	{
		// Friend refreshes that arrive while the popup is hidden are ignored.
		if(!visible) {
			return;
		}
		
		requestLives.Show();
	}
}
