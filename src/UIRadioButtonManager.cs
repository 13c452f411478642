/*
 * Keeps the single selected button of a radio group. Awake links each button to this manager and
 * selects the button at defaultSelectedIndex, where -1 selects none; SelectButton swaps the
 * selection and asks only the old and new buttons to redraw.
 */
using UnityEngine;

public class UIRadioButtonManager : MonoBehaviour
{
	public UIRadioButton[] buttons;
	public int defaultSelectedIndex = -1;

	public UIRadioButton selectedButton
	{
		get;
		protected set;
	}

	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	private void Awake()
	{
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].manager = this;
			if(i == defaultSelectedIndex)
				selectedButton = buttons[i];
			buttons[i].UpdateSelected();
		}
	}


	// ============================================
	// METHODS
	// ============================================

	public void SelectButton(UIRadioButton button)
	{
		UIRadioButton oldButton = selectedButton;
		selectedButton = button;

		if(oldButton != null)
			oldButton.UpdateSelected();

		if(button != null)
			button.UpdateSelected();
	}
}
