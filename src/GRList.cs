using System;

/// <summary>
/// A list over an array that keeps its storage when cleared, so lists refilled every turn do not
/// allocate again. Clear drops the references it held.
/// </summary>
public class GRList<T>
{
	protected T[] _items;

	public GRList(int capacity)
	{
		_items = new T[Math.Max(capacity, 1)];
	}

	public int Count { get; protected set; }

	public T this[int i]
	{
		get
		{
			if (i < 0 || i >= Count)
				throw new ArgumentOutOfRangeException("i");
			return _items[i];
		}
	}

	public void Add(T item)
	{
		if (Count == _items.Length)
			Array.Resize(ref _items, _items.Length * 2);
		_items[Count] = item;
		Count++;
	}

	public void RemoveAt(int i)
	{
		if (i < 0 || i >= Count)
			throw new ArgumentOutOfRangeException("i");
		Count--;
		Array.Copy(_items, i + 1, _items, i, Count - i);
		_items[Count] = default(T);
	}

	public void Clear()
	{
		Array.Clear(_items, 0, Count);
		Count = 0;
	}
}
