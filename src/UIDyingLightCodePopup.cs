/*
 * Popup that shows the current reskin code over a dimmed background and will not open when there
 * is no code; closing clears the flag that requests it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIDyingLightCodePopup : UIPopup
{
	public Text code;
	public TweenVisible backgroundDim;

	public override bool visible {
		set {
			if(_visible == value) {
				return;
			}

			// Showing without a code returns before anything changes, so the popup stays hidden
			// and the dim is left alone.
			if(value) {
				if(string.IsNullOrEmpty(DyingLightReskin.currentCode)) {
					return;
				}
				code.text = DyingLightReskin.currentCode;
			}
			
			backgroundDim.visible = value;
			
			base.visible = value;
		}
	}

	public override void Show(Action callback, float additionalDelay)
	{
		Debug.Log("eldario: UIDyingLightCodePopup  Show aa ");

		if(string.IsNullOrEmpty(DyingLightReskin.currentCode)) {
			return;
		}

		code.text = DyingLightReskin.currentCode;
		
		backgroundDim.Show();
		
		base.Show(callback, additionalDelay);
	}

	protected override void ClosePopup(Action callback)
	{
		DyingLightReskin.shouldShowCodePopup = false;
		
		backgroundDim.Hide();
		
		base.ClosePopup(callback);
	}
}
