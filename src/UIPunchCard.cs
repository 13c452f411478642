/*
 * Popup for a punch card whose next reward is claimed by watching a video ad. Update polls the
 * card and the ad service each frame and reruns RefreshRewardAvailable or RefreshClaimAvailable
 * when a cached flag no longer matches; those refreshes switch between the claim button and the
 * wait, claiming and unavailable texts. CollectReward sets _claiming and starts the ad, and
 * OnCollectReward clears it, claims and saves on success, then refreshes. Initialize must run
 * before the first Update, since Update reads _card.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPunchCard : UIPopup
{
	public UIPunchCardReward[] rewards;
	public Transform timeParent;
	public UIDateTime refreshTime;
	public GameObject claimButton;
	public GameObject waitText;
	public GameObject claimingText;
	public GameObject unavailableText;
	public TweenVisible backgroundDim;

	protected PunchCard _card;
	protected bool _rewardAvailable;
	protected bool _claimAvailable;
	protected bool _claiming;


	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	private void Update()
	{
		if(_rewardAvailable != _card.rewardAvailable)
			RefreshRewardAvailable();

		if(!_rewardAvailable)
			refreshTime.UpdateTime(_card.cooldownTimer);

		// Rechecks only while a video is available and no claim is in flight;
		// RefreshClaimAvailable then brings _claimAvailable back in line with _rewardAvailable.
		if(_claimAvailable != _rewardAvailable && GRAds.videoAvailable && !_claiming)
			RefreshClaimAvailable();
	}


	// ============================================
	// OVERRIDES
	// ============================================

	public override void Show(System.Action callback, float additionalDelay)
	{
		Debug.Log("eldario: UIPunchCard  Show asdf232 ");
		base.Show(callback, additionalDelay);
		backgroundDim.Show();

		// Also calls a static showPosAds method on an Android Java class with two string arguments
		// each time the popup opens.
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
		object[] arguments = {  "openbtngift", "UIPunchCard Show  openbtngift" };
		jc.CallStatic("showPosAds", arguments);
	}

	public override void Hide(System.Action callback, float additionalDelay)
	{
		base.Hide(callback, additionalDelay);
		backgroundDim.Hide();
	}


	// ============================================
	// METHODS
	// ============================================

	public void Initialize(PunchCard c)
	{
		refreshTime.SetPrefix(Language.Get("REWARD_CLAIM_TIMER")+Environment.NewLine);
		
		_card = c;
		Refresh();

		RefreshRewardAvailable();
	}

	public void CollectReward()
	{
		_claiming = true;
		GRAds.ShowVideoAd(OnCollectReward);

		RefreshClaimAvailable();
	}

	public void Refresh()
	{
		for(int i = 0; i < rewards.Length; i++)
			rewards[i].SetStatus(i, _card.progress);

		// Moves the timer to the slot of the current reward, so progress must be a valid index
		// into rewards, e.g. 0 to 4 for five slots.
		timeParent.position = rewards[_card.progress].transform.position;
	}

	public void RefreshRewardAvailable()
	{
		_rewardAvailable = _card.rewardAvailable;

		if(!_rewardAvailable)
			refreshTime.UpdateTime(_card.cooldownTimer);

		RefreshClaimAvailable();
	}

	public void RefreshClaimAvailable()
	{
		// A claim needs all three: reward ready, video loaded, nothing claiming. Example: reward
		// ready and video loaded but _claiming true gives false, and of the four objects only
		// claimingText is shown.
		_claimAvailable = _rewardAvailable && GRAds.videoAvailable && !_claiming;

		if(_rewardAvailable)
			refreshTime.SetText(!GRAds.videoAvailable ? string.Empty : Language.Get("CLAIM"));

		claimButton.SetActive(_claimAvailable);
		waitText.SetActive(GRAds.videoAvailable && !_claiming && !_rewardAvailable);
		unavailableText.SetActive(!GRAds.videoAvailable && !_claiming);
		claimingText.SetActive(_claiming);
	}


	// ============================================
	// PROTECTED METHODS
	// ============================================

	protected void OnCollectReward(bool success, bool loaded)
	{
		_claiming = false;

		if(success)
		{
			_card.ClaimCurrentReward();
			_TEMP_Progress.Save();
		}

		Refresh();
		RefreshRewardAvailable();

		// An ad that loaded but failed keeps the popup open for another try; success or an ad that
		// never loaded closes it.
		if(success || !loaded)
			Hide();
	}
}
