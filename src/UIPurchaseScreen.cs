/*
 * Screen offering a powerup refill: Show fills the texts from the powerup, stores it with a
 * callback and opens the screen; Purchase buys, reports the powerup to the callback, clears both
 * fields and hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPurchaseScreen : TweenVisible
{
	public Button powerupButton;
	public Text label;
	public Text count;
	public Text description;
	public Text cost;

	protected CollectablePowerup _powerup;
	protected System.Action<CollectablePowerup> _onPurchase;


	// ============================================
	// METHODS
	// ============================================

	public void Show(CollectablePowerup powerup, System.Action<CollectablePowerup> purchaseCallback)
	{
		Debug.Log("eldario: UIPurchaseScreen Show 23");
		_powerup = powerup;
		
		label.text = powerup.displayName;
		count.text = "x"+powerup.purchaseAmount;
		description.text = powerup.description;
		cost.text = powerup.refillCost.ToString();

		powerupButton.enabled = powerup.canPurchase;

		_onPurchase = purchaseCallback;
		Show();
	}

	public void Purchase()
	{
		Debug.Log("eldario: UIPurchaseScreen Purchase 3232");
		// Does nothing if Show was never called, the screen was already used, or the powerup can
		// no longer be bought.
		if(_powerup == null || !_powerup.canPurchase)
			return;
		_powerup.Purchase();
		if(_onPurchase != null)
			_onPurchase(_powerup);
		_onPurchase = null;
		_powerup = null;
		Hide();
	}
}
