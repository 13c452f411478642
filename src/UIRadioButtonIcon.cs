/*
 * Radio button that shows one of two objects depending on whether its manager currently has it
 * selected.
 */
using UnityEngine;

public class UIRadioButtonIcon : UIRadioButton
{
	public GameObject selectedIcon;
	public GameObject unselectedIcon;

	public override void UpdateSelected()
	{
		base.UpdateSelected();

		bool isSelected = manager.selectedButton == this;
		selectedIcon.SetActive(isSelected);
		unselectedIcon.SetActive(!isSelected);
	}
}
