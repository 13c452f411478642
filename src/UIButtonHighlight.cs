/*
 * Turns off the inherited image highlight while this Button is held: a press, or re-entering with
 * that press still held, sets _ignoreHighlight, and a click or an exit clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class UIButtonHighlight : UIImageHighlight, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	protected Button _button;

	protected override void Awake()
	{
		base.Awake();
		_button = GetComponent<Button>();
	}

	protected override void Update()
	{
		// A non-interactable button skips the inherited per-frame update entirely.
		if(!_button.interactable) {
			return;
		}
		
		base.Update();
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		_ignoreHighlight = false;
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		_ignoreHighlight = true;
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if(eventData.pointerPress != gameObject) {
			return;
		}
		
		_ignoreHighlight = true;
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		_ignoreHighlight = false;
	}
}
