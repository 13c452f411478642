/*
 * A rectangular cell selection stored as inclusive start and end corners plus the anchor where the
 * selection began. Update rebuilds start and end from the anchor and a new point so that start
 * holds the smaller coordinates. Conversion to and from Bounds goes through GridUtils using grid
 * size w and h and cell size s. Equality and hashing ignore the anchor.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct GridSelection
{
    public GridPoint start;
    public GridPoint end;
    public GridPoint anchor;

    public GridSelection(GridPoint a)
    {
        anchor = a;
        start = a;
        end = a;
    }

    public GridSelection(GridSelection g)
    {
        anchor = g.anchor;
        start = g.start;
        end = g.end;
    }
    public GridSelection (GridSelection g, int s)
    {
        anchor = g.anchor * s;
        start = g.start * s;
        end = g.end * s;
    }
    /// <summary>
    /// Min and max are moved inward by half a cell, so each corner samples the middle of its edge
    /// cell instead of the boundary. A boundary sample could floor into the next cell.
    /// </summary>
    public GridSelection(Bounds b, int w, int h, int s)
    {
        start = GridUtils.PointAtPosition(w, h, b.min+new Vector3(0.5f*s, 0.5f*s, 0), false, s);
        end = GridUtils.PointAtPosition(w, h, b.max+new Vector3(-0.5f*s, -0.5f*s, 0), false, s);
        anchor = start;
    }
    /// <summary>
    /// Width and height count cells inclusively, so a one-cell selection has width 1.
    /// </summary>
    public int width
    {
        get
        {
            return end.x - start.x + 1;
        }
    }
    public int height
    {
        get
        {
            return end.y - start.y + 1;
        }
    }

    /// <summary>
    /// For example, anchor (5,2) and p (3,4) give start (3,2) and end (5,4). The anchor itself
    /// stays unchanged.
    /// </summary>
    public void Update(GridPoint p)
    {
        GridPoint s = anchor;
        GridPoint e = p;
        if (s.x > e.x)
        {
            int i = e.x;
            e.x = s.x;
            s.x = i;
        }
        if (s.y > e.y)
        {
            int i = e.y;
            e.y = s.y;
            s.y = i;
        }
        start = s;
        end = e;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is GridSelection))
        {
            return false;
        }
        GridSelection s = (GridSelection)obj;
        return s.start == start && s.end == end;
    }
    /// <summary>
    /// Multiply-by-31 mixing of the four coordinates. Unchecked lets overflow wrap instead of
    /// throwing.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            int hash = start.x;
            hash = hash * 31 + start.y;
            hash = hash * 31 + end.x;
            hash = hash * 31 + end.y;
            return hash;
        }
    }
    /// <summary>
    /// The bounds span from the outer edge of the start cell to the outer edge of the end cell,
    /// with 0.2 added on each side in z for depth.
    /// </summary>
    public Bounds GetBounds(int w, int h, int s)
    {
        Vector3 min = GridUtils.PositionAtPoint(w, h, start, s) + new Vector3(-0.5f*s, -0.5f*s, -0.2f);
        Vector3 max = GridUtils.PositionAtPoint(w, h, end, s) + new Vector3(0.5f*s, 0.5f*s, 0.2f);

        Bounds ret = new Bounds();
        ret.SetMinMax(min, max);
        return ret;
    }

    public GridSelection GetShiftedSelection(int x, int y)
    {
        GridSelection ret = new GridSelection(this);
        ret.Shift(x, y);
        return ret;
    }
    public void Shift(int x, int y)
    {
        anchor.x += x;
        start.x += x;
        end.x += x;
        anchor.y += y;
        start.y += y;
        end.y += y;
    }

    /// <summary>
    /// Only start is tested against the lower limits and only end against the upper ones, so this
    /// relies on start not exceeding end.
    /// </summary>
    public bool CheckValid(int w, int h)
    {
        if (start.x < 0)
        {
            return false;
        }
        if (end.x >= w)
        {
            return false;
        }
        if (start.y < 0)
        {
            return false;
        }
        if (end.y >= h)
        {
            return false;
        }
        return true;
    }

    public bool Contains(GridPoint p)
    {
        if (p.x < start.x)
        {
            return false;
        }
        if (p.x > end.x)
        {
            return false;
        }
        if (p.y < start.y)
        {
            return false;
        }
        if (p.y > end.y)
        {
            return false;
        }
        return true;
    }

    public static bool operator ==(GridSelection s0, GridSelection s1)
    {
        return s0.start == s1.start && s0.end == s1.end;
    }
    public static bool operator !=(GridSelection s0, GridSelection s1)
    {
        return s0.start != s1.start || s0.end != s1.end;
    }
}
