/*
 * A rectangular grid region given as a start point plus width and height in cells.
 */
using UnityEngine;

public struct GridArea
{
    public GridPoint start;
    public int width;
    public int height;

    public GridArea(GridPoint s, int w, int h)
    {
        start = s;
        width = w;
        height = h;
    }
}
