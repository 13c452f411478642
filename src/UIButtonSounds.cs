/*
 * Plays a named sound through SFXManager on pointer down and on click; either event stays silent
 * when its sound name is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class UIButtonSounds : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
{
	public string onClick;
	public string onDown;
	
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if(string.IsNullOrEmpty(onClick)) {
			return;
		}
		SFXManager.PlaySound(onClick);
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if(string.IsNullOrEmpty(onDown)) {
			return;
		}
		SFXManager.PlaySound(onDown);
	}
}
