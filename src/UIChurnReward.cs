/*
 * Popup that shows a reward amount and an excuse text over a dimmed background; closing it claims
 * the reward before hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIChurnReward : UIPopup
{
	public Text excuse;
	public Text amount;
	public TweenVisible backgroundDim;
	
	public override bool visible {
		set {
			// Returning on an unchanged value keeps the dim from being toggled again when
			// visibility is already set.
			if(_visible == value) {
				return;
			}
			
			backgroundDim.visible = value;
			base.visible = value;
		}
	}

	public void Show(int coins)
	{
		Debug.Log("eldario: UIChurnReward  Show sd323 coins:" + coins);
		excuse.text = ChurnReward.GetRewardExcuse();
		amount.text = "x" + coins;
		
		Show();
	}
	
	public override void Show(Action callback, float additionalDelay)
	{
		backgroundDim.Show();
		base.Show(callback, additionalDelay);
	}
	
	protected override void ClosePopup(Action callback)
	{
		ChurnReward.ClaimReward();
		
		backgroundDim.Hide();
		
		base.ClosePopup(callback);
	}
}
