/*
 * Button in a radio group: presses and clicks on the already selected button are ignored, and a
 * click on another button selects it through the manager before the base click runs. The manager
 * field must be set before any press, as UIRadioButtonManager.Awake does for its buttons.
 */
using UnityEngine;

public class UIRadioButton : UIButton
{
	[HideInInspector]
	public UIRadioButtonManager manager;

	// ============================================
	// METHODS
	// ============================================

	public virtual void UpdateSelected()
	{}


	// ============================================
	// OVERRIDES
	// ============================================

	protected override void OnPress(PressInfo p)
	{
		if(manager.selectedButton == this)
			return;
		base.OnPress(p);
	}

	protected override void OnClick()
	{
		if(manager.selectedButton == this)
			return;
		manager.SelectButton(this);
		base.OnClick();
	}
}
