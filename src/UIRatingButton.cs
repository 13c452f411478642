/*
 * Radio icon button that carries a rating string set on the component.
 */
using UnityEngine;

public class UIRatingButton : UIRadioButtonIcon
{
	public string rating;
}
