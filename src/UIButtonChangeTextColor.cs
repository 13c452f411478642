/*
 * Tints the Text on each direct child with pressedColor while the required Selectable is pressed,
 * and restores each child's own starting color on click or when the pointer leaves. Start records
 * the texts and their colors as parallel lists that must stay index-aligned, so Text added later
 * is not tracked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Selectable))]
public class UIButtonChangeTextColor : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Color pressedColor;
	
	protected List<Text> _children;
	protected Color[] _defaultColors;
	protected Selectable _selectable;

	private void Start()
	{
		_selectable = GetComponent<Selectable>();
		Transform t = transform;
		_children = new List<Text>(t.childCount);
		// Only direct children are scanned; Text nested deeper is ignored.
		foreach(Transform child in t) {
			Text c = child.GetComponent<Text>();
			if(!c) {
				continue;
			}
			
			_children.Add(c);
		}
		_defaultColors = new Color[_children.Count];
		for(int i=0; i < _defaultColors.Length; i++) {
			_defaultColors[i] = _children[i].color;
		}
	}
	
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		for(int i=0; i < _children.Count; i++) {
			_children[i].color = _defaultColors[i];
		}
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if(!_selectable.interactable || !_selectable.isActiveAndEnabled) {
			return;
		}
		
		for(int i=0; i < _children.Count; i++) {
			_children[i].color = pressedColor;
		}
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if(!_selectable.interactable || !_selectable.isActiveAndEnabled) {
			return;
		}
		
		// Only the object that took the press recolors on re-entry, so dragging back in while
		// still held restores the pressed look.
		if(eventData.pointerPress == gameObject) {
			for(int i=0; i < _children.Count; i++) {
				_children[i].color = pressedColor;
			}
		}
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		// No interactable check here, so leaving resets the colors even if the button was disabled
		// mid-press.
		for(int i=0; i < _children.Count; i++) {
			_children[i].color = _defaultColors[i];
		}
	}
}
