/*
 * Menu button that mirrors a punch card: it shows the cooldown timer until the reward is ready,
 * then a claim or none label, and highlights itself only when a reward is ready and a video ad is
 * available. Initialize must set the card before Update reads it.
 */
using UnityEngine;

public class UIPunchCardButton : MonoBehaviour
{
	public UIDateTime refreshTime;
	public UIButtonHighlight highlight;

	protected PunchCard _card;
	protected bool _rewardAvailable;
	protected bool _claimAvailable;


	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	private void Update()
	{
		if(_rewardAvailable != _card.rewardAvailable)
			RefreshRewardAvailable();

		if(!_rewardAvailable)
			refreshTime.UpdateTime(_card.cooldownTimer);

		// Like the popup's polling, but with no in-flight claim to wait for, so it also follows the video going away.
		if(_claimAvailable != (_rewardAvailable && GRAds.videoAvailable))
			RefreshClaimAvailable();
	}


	// ============================================
	// METHODS
	// ============================================

	public void Initialize(PunchCard c)
	{
		_card = c;
		RefreshRewardAvailable();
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
		// Example: reward ready but no video gives no highlight and the none label.
		_claimAvailable = _rewardAvailable && GRAds.videoAvailable;

		if(_rewardAvailable)
			refreshTime.SetText(!GRAds.videoAvailable ? Language.Get("NONE") : Language.Get("CLAIM"));

		highlight.highlighted = _claimAvailable;
	}
}
