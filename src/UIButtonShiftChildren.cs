/*
 * Moves every direct RectTransform child by pressedShift while the required Selectable is pressed
 * and puts each back at its recorded anchoredPosition on click or pointer exit. Start captures the
 * children and their starting positions as parallel lists, so children added or moved afterwards
 * keep stale defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Selectable))]
public class UIButtonShiftChildren : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Vector2 pressedShift;
	
	protected List<RectTransform> _children;
	protected Vector2[] _defaultPositions;
	protected Selectable _selectable;

	private void Start()
	{
		_selectable = GetComponent<Selectable>();
		Transform t = transform;
		_children = new List<RectTransform>(t.childCount);
		foreach(Transform child in t) {
			// The as-cast yields null for children without a RectTransform, so they are skipped.
			RectTransform c = child as RectTransform;
			if(!c) {
				continue;
			}
			
			_children.Add(c);
		}
		_defaultPositions = new Vector2[_children.Count];
		for(int i=0; i < _defaultPositions.Length; i++) {
			_defaultPositions[i] = _children[i].anchoredPosition;
		}
	}
	
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		for(int i=0; i < _children.Count; i++) {
			_children[i].anchoredPosition = _defaultPositions[i];
		}
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if(!_selectable.interactable || !_selectable.isActiveAndEnabled) {
			return;
		}
		
		for(int i=0; i < _children.Count; i++) {
			// The shift is added to the stored default, not the current position, so repeated
			// presses never accumulate; e.g. default (0,10) with shift (0,-4) gives (0,6) every
			// time.
			_children[i].anchoredPosition = _defaultPositions[i] + pressedShift;
		}
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if(!_selectable.interactable || !_selectable.isActiveAndEnabled) {
			return;
		}
		
		// Only the object that received the press re-applies the shift when the pointer comes back
		// in.
		if(eventData.pointerPress == gameObject) {
			for(int i=0; i < _children.Count; i++) {
				_children[i].anchoredPosition = _defaultPositions[i] + pressedShift;
			}
		}
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		for(int i=0; i < _children.Count; i++) {
			_children[i].anchoredPosition = _defaultPositions[i];
		}
	}
}
