/*
 * Static conversions between local positions, grid points and flat indices (x + y * width) for a
 * grid centred on the origin with cells of size scale. Position-to-cell methods offset by half the
 * grid size and floor. Cell-to-position methods return cell centres. The localized helpers list
 * the (2r+1)² neighbourhood of a cell row by row, starting from the lower left.
 */
using UnityEngine;

public class GridUtils
{
    /// <summary>
    /// For example, with width 4, localPos.x 0.3 and scale 1, x is floor(0.3 + 2) = 2. Positions
    /// outside the grid return -1 unless clamp pulls them to the nearest edge cell.
    /// </summary>
    public static int IndexAtPosition(int width, int height, Vector3 localPos, bool clamp = false, float scale = 1f)
    {
        localPos.x = localPos.x/scale;
        localPos.y = localPos.y/scale;
        int x = Mathf.FloorToInt(localPos.x + width * 0.5f);
        int y = Mathf.FloorToInt(localPos.y + height * 0.5f);

        if (clamp)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
        }
        if (x < 0 || x >= width)
        {
            return -1;
        }
        if (y < 0 || y >= height)
        {
            return -1;
        }

        return x + y * width;
    }

    /// <summary>
    /// Unlike IndexAtPosition, this returns out-of-grid points unchanged when clamp is false, so
    /// callers must check the range.
    /// </summary>
    public static GridPoint PointAtPosition(int width, int height, Vector3 localPos, bool clamp = false, float scale = 1f)
    {
        GridPoint ret = new GridPoint();
        localPos.x = localPos.x/scale;
        localPos.y = localPos.y/scale;
        ret.x = Mathf.FloorToInt(localPos.x + width * 0.5f);
        ret.y = Mathf.FloorToInt(localPos.y + height * 0.5f);

        if (clamp)
        {
            ret.x = Mathf.Clamp(ret.x, 0, width - 1);
            ret.y = Mathf.Clamp(ret.y, 0, height - 1);
        }
        return ret;
    }

    /// <summary>
    /// For example, width 4 and point.x 2 give (2 - 2 + 0.5) * scale = 0.5, the centre of that
    /// cell.
    /// </summary>
    public static Vector3 PositionAtPoint(int width, int height, GridPoint point, float scale = 1f)
    {
        Vector3 ret = new Vector3();
        ret.x = ((float)point.x - width*0.5f + 0.5f)*scale;
        ret.y = ((float)point.y - height*0.5f + 0.5f)*scale;
        ret.z = 0f;
        return ret;
    }
    public static Vector3 PositionAtIndex(int width, int height, int ind, float scale = 1f)
    {
        Vector3 ret = new Vector3();
        // The row is ind / width and the column is the remainder. ind is not range checked.
        int i = ind / width;
        int j = ind - (i * width);
        ret.x = ((float)j - width * 0.5f + 0.5f) * scale;
        ret.y = ((float)i - height * 0.5f + 0.5f) * scale;
        ret.z = 0f;
        return ret;
    }

    public static int[] GetLocalizedIndices(int width, int height, int ind, int radius, bool centerFirst = false)
    {
        int size = (radius*2+1);
        int[] ret = new int[size*size];
        FillLocalizedIndices(ret, width, height, ind, radius, centerFirst);
        return ret;
    }
    public static GridPoint[] GetLocalizedPoints(int width, int height, GridPoint point, int radius, bool centerFirst = false)
    {
        int size = (radius * 2 + 1);
        GridPoint[] ret = new GridPoint[size * size];
        FillLocalizedPoints(ret, width, height, point, radius, centerFirst);
        return ret;
    }
    public static void FillLocalizedIndices(int[] indices, int width, int height, int ind, int radius, bool centerFirst = false)
    {
        int size = (radius * 2 + 1);
        int i = ind / width;
        int j = ind - (i * width);

        int xStart = j - radius;
        int yStart = i - radius;

        // Slots that fall outside the grid become -1 rather than being dropped, so each slot's
        // offset from the centre still follows from its position in the array.
        for (int a = 0; a < indices.Length; a++)
        {
            int yo = a/size;
            int xo = a - (yo * size);

            int x = xStart + xo;
            int y = yStart + yo;
            if (x < 0 || x >= width)
            {
                indices[a] = -1;
            }
            else if (y < 0 || y >= height)
            {
                indices[a] = -1;
            }
            else
            {
                indices[a] = x + y*width;
            }
        }
        // This shifts the first half of the array up by one slot, overwriting the centre slot at
        // middleLo, and puts the centre at index 0. For radius 1, the centre sat in slot 4, and
        // slots 0 to 3 move to slots 1 to 4.
        if (centerFirst)
        {
            int middleLo = (indices.Length - 1)/2;
            for (int a = middleLo; a > 0; a--)
            {
                indices[a] = indices[a - 1];
            }
            indices[0] = ind;
        }
    }
    /// <summary>
    /// Unlike FillLocalizedIndices, no range check is made, so the points may lie outside the grid.
    /// </summary>
    public static void FillLocalizedPoints(GridPoint[] points, int width, int height, GridPoint point, int radius, bool centerFirst = false)
    {
        int size = (radius * 2 + 1);

        int j = point.y;
        int i = point.x;

        int xStart = i - radius;
        int yStart = j - radius;

        for (int a = 0; a < points.Length; a++)
        {
            int yo = a / size;
            int xo = a - (yo * size);

            int x = xStart + xo;
            int y = yStart + yo;

            points[a] = new GridPoint(x, y);
        }
        if (centerFirst)
        {
            int middleLo = (points.Length - 1) / 2;
            for (int a = middleLo; a > 0; a--)
            {
                points[a] = points[a - 1];
            }
            points[0] = point;
        }
    }
    public static GridPoint IndexToPoint(int width, int height, int ind)
    {
        GridPoint ret = new GridPoint();
        int j = ind / width;
        int i = ind - (j * width);
        ret.x = i;
        ret.y = j;
        return ret;
    }
    public static int PointToIndex(int width, int height, GridPoint point)
    {
        if (point.x < 0 || point.x >= width)
        {
            return -1;
        }
        if (point.y < 0 || point.y >= height)
        {
            return -1;
        }
        return point.y * width + point.x;
    }

    public static Bounds GetGridBounds(int width, int height)
    {
        // The box is one unit larger than the grid in both x and y, centred on the origin, with a
        // depth of 1.
        return new Bounds(Vector3.zero, new Vector3(width+1, height+1, 1f));
    }
}
