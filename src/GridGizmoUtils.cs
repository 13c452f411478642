/*
 * Draws editor gizmos for a grid. DrawGrid outlines every cell with lines along the cell edges,
 * placing them around the cell centres that GridUtils gives. DrawGridBlocks fills each occupied
 * space with a cube.
 */
using UnityEngine;

public class GridGizmoUtils
{
    public static void DrawGrid(int w, int h, float s = 1.0f)
    {
        Vector3 s1 = Vector3.zero;
        Vector3 e1 = Vector3.zero;
        for (int i = 0; i < w; i++)
        {
            s1 = GridUtils.PositionAtPoint(w, h, new GridPoint(i, 0), s) + new Vector3(-0.5f * s, -0.5f * s, 0.0f);
            e1 = GridUtils.PositionAtPoint(w, h, new GridPoint(i, h - 1), s) + new Vector3(-0.5f * s, 0.5f * s, 0.0f);
            Gizmos.DrawLine(s1, e1);
        }

        // The loop leaves the last column's left edge in s1 and e1, so moving them one cell width
        // right draws the grid's right border.
        s1 = s1 + new Vector3(s, 0.0f, 0.0f);
        e1 = e1 + new Vector3(s, 0.0f, 0.0f);
        Gizmos.DrawLine(s1, e1);

        for (int i = 0; i < h; i++)
        {
            s1 = GridUtils.PositionAtPoint(w, h, new GridPoint(0, i), s) + new Vector3(-0.5f * s, -0.5f * s, 0.0f);
            e1 = GridUtils.PositionAtPoint(w, h, new GridPoint(w - 1, i), s) + new Vector3(0.5f * s, -0.5f * s, 0.0f);
            Gizmos.DrawLine(s1, e1);
        }

        s1 = s1 + new Vector3(0.0f, s, 0.0f);
        e1 = e1 + new Vector3(0.0f, s, 0.0f);
        Gizmos.DrawLine(s1, e1);
    }

    public static void DrawGridBlocks(Grid g, Color c)
    {
        Gizmos.color = c;
        float s = g.scale;

        for (int i = 0; i < g.gridSpaces.Length; i++)
        {
            // Spaces with orientation None count as empty and get no cube.
            if (g.gridSpaces[i] == GridSpaceOrientation.None)
                continue;

            Gizmos.DrawCube(GridUtils.PositionAtIndex(g.width, g.height, i, s), Vector3.one * s);
        }
    }
}
