/*
 * Clicking sets the static DyingLightReskin.isActive flag to this button's configured value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIDyingLightButton : MonoBehaviour, IPointerClickHandler
{
	public bool dyingLightValue;
	
	public void OnPointerClick(PointerEventData data)
	{
		DyingLightReskin.isActive = dyingLightValue;
	}
}
