/*
 * Shows enabledIcon or disabledIcon to match the enabled state each time it is set.
 */
using UnityEngine;

public class UIButtonIcon : UIMessageButton
{
	public GameObject enabledIcon;
	public GameObject disabledIcon;
	
	public override bool buttonEnabled {
		set {
			base.buttonEnabled = value;
			enabledIcon.SetActive(_buttonEnabled);
			disabledIcon.SetActive(!_buttonEnabled);
		}
	}
}
