/*
 * Builds a scrollable list by instantiating one element prefab per item into the ScrollRect's
 * content and laying the elements end to end along the scroll axis. Awake must run before
 * Initialize, which needs the ScrollRect. Refresh then matches the element count to the item list,
 * which is held by reference, so items the caller adds or removes appear on the next Refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIList<T> : MonoBehaviour
{
	public GameObject elementPrefab;
	
	protected List<T> _items;
	protected List<UIListElement<T>> _listElements;
	protected ScrollRect _scrollRect;
	protected RectTransform _scrollArea;

	public List<T> items {
		get {return _items;}
	}

	public virtual void Awake()
	{
		_scrollRect = GetComponent<ScrollRect>();
		_scrollArea = _scrollRect.content;
	}

	public virtual void Initialize(List<T> listItems)
	{
		_items = listItems;

		_listElements = new List<UIListElement<T>>(_items.Count);
		for(int i=0; i<_items.Count; i++)
		{
			CreateElement(i);
		}
		UpdateElementPositions();
	}

	public virtual void Refresh()
	{
		// Growing from 3 to 5 items creates elements 3 and 4, and the existing elements keep their
		// indices.
		if(_items.Count > _listElements.Count)
		{
			int lastRefreshedElement = _listElements.Count;
			for(int i=lastRefreshedElement; i<_items.Count; i++)
			{
				CreateElement(i);
			}
		}
		else if(_items.Count < _listElements.Count)
		{
			// Shrinking from 5 to 3 items destroys elements 3 and 4, then RemoveRange(3, 2) drops
			// them from the list.
			for(int i=_items.Count; i<_listElements.Count; i++)
			{
				_listElements[i].Remove();
			}
			_listElements.RemoveRange(_items.Count, _listElements.Count - _items.Count);
		}

		for(int i=0; i<_listElements.Count; i++)
		{
			_listElements[i].Refresh();
		}

		UpdateElementPositions();
	}
	
	public virtual void UpdateElementPositions()
	{
		bool isVertical = _scrollRect.vertical;

		// Each element is placed at the running offset, which then moves by that element's
		// contentBounds size: heights 100, 50 and 80 give y = 0, −100 and −150 and a content
		// height of 230.
		Vector3 pos = Vector3.zero;
		for(int i=0; i<_listElements.Count; i++)
		{
			_listElements[i].CenterToPosition(pos);
			Bounds b = _listElements[i].contentBounds;
			if(isVertical)
				pos.y -= b.size.y;
			else
				pos.x += b.size.x;
		}

		Vector2 scrollSize = _scrollArea.sizeDelta;
		if(isVertical)
			scrollSize.y = Mathf.Abs(pos.y);
		else
			scrollSize.x = Mathf.Abs(pos.x);
		_scrollArea.sizeDelta = scrollSize;
	}

	protected virtual void CreateElement(int index)
	{
		// The prefab must carry a UIListElement<T> component, or newElem is null.
		UIListElement<T> newElem = GameObject.Instantiate(elementPrefab).GetComponent<UIListElement<T>>();
		_listElements.Add(newElem);
		// worldPositionStays is false so the prefab keeps its local layout under the content.
		newElem.transform.SetParent(_scrollArea, false);

		newElem.Initialize(this, index);
	}
}
