/*
 * Shows the energy count, optionally as current/max, with a recharge countdown while energy is not
 * full; the count text is rewritten only when energy changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEnergyDisplay : MonoBehaviour
{
	public UIDateTime rechargeTime;
	public Text energyDisplay;
	public bool showMaxEnergy;

	protected EnergySystem _energySystem;
	protected int _previousEnergy;

	public void Initialize(EnergySystem e)
	{
		Debug.Log("eldario: UIEnergyDisplay  Initialize sdf  323 ");
		_energySystem = e;
		// Starting at -1 makes the first Update draw the count for any non-negative energy.
		_previousEnergy = -1;
	}

	private void Update()
	{
		if(_energySystem == null) {
			return;
		}

		if(!_energySystem.energyFull) {
			rechargeTime.UpdateTime(_energySystem.rechargeTimer);
		}

		if(_previousEnergy == _energySystem.energy) {
			return;
		}
		_previousEnergy = _energySystem.energy;
		
		// FULL is written only when energy changes, because the countdown stops updating once
		// energy is full.
		if(_energySystem.energyFull) {
			rechargeTime.SetText(Language.Get("FULL"));
		}

		if(showMaxEnergy) {
			energyDisplay.text = _energySystem.energy + "/" + _energySystem.maxEnergy;
		}
		else {
			energyDisplay.text = _energySystem.energy.ToString();
		}
	}
}
