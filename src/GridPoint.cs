using UnityEngine;

/// <summary>
/// A cell of a grid, x to the right and y upward. A value type: GridSelection copies and edits its
/// corners, and two points are equal when their coordinates are.
/// </summary>
[System.Serializable]
public struct GridPoint
{
	public int x;
	public int y;

	public GridPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Scales both coordinates, e.g. to move a selection onto a grid s times finer.
	/// </summary>
	public static GridPoint operator *(GridPoint p, int s)
	{
		return new GridPoint(p.x * s, p.y * s);
	}

	public static bool operator ==(GridPoint a, GridPoint b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(GridPoint a, GridPoint b)
	{
		return a.x != b.x || a.y != b.y;
	}

	public override bool Equals(object obj)
	{
		return obj is GridPoint && this == (GridPoint)obj;
	}

	public override int GetHashCode()
	{
		unchecked
		{
			return x * 31 + y;
		}
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
