/*
 * Base list row: Initialize stores the owning list and index, and item reads that index from the
 * list's items, so the row reflects whatever item now sits there. Refresh and CheckVisible are
 * overridable defaults.
 */
using UnityEngine;

public class UIListElement<T> : MonoBehaviour
{
	public Bounds contentBounds;
	
	protected UIList<T> _list;
	protected int _index;
	protected RectTransform _transform;

	public T item {
		get { return _list.items[_index];}
	}

	public virtual void Initialize(UIList<T> parent, int listIndex)
	{
		_transform = GetComponent<RectTransform>();

		_list = parent;
		_index = listIndex;
	}
	
	public virtual void Remove()
	{
		Destroy(gameObject);
	}

	public virtual void Refresh()
	{
	}

	public virtual void CenterToPosition(Vector3 localPos)
	{
		_transform.anchoredPosition = localPos;
	}

	public virtual bool CheckVisible(Transform listTransform)
	{
		return true;
	}
}
