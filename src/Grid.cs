/*
 * Holds a width-by-height grid of GridSpaceOrientation values in one flat array, addressed through
 * GridUtils point and index conversions, and turns it into render meshes, box colliders, a shadow
 * mesh and a compact binary form. Edits made through the indexer, SetSpaceAtIndex, FillGridAtIndex
 * and MoveSelection all end in SetGridOrientation. That method recomputes the orientation of each
 * touched non-empty cell and its neighbours from a 5×5 window, so stored values follow the shape
 * of the filled area. Resizing, padding and section removal build a fresh array and copy cells by
 * grid point. The collider and mesh-section builders create scene GameObjects directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class Grid
{
    /// <summary>
    /// Multiplier that CreateAngledCollider applies to the sampled x extent of each angled
    /// collider.
    /// </summary>
    public const float angledColliderXScale = 1.4142135f;
    /// <summary>
    /// Fixed thickness of each angled collider box; CreateAngledCollider also shifts the box centre
    /// down by half of it.
    /// </summary>
    public const float angledColliderYScale = 0.70710677f;

    /// <summary>
    /// These fields are serialized by Unity but hidden from the inspector; the constructors,
    /// AdjustSize and RemoveSections size _gridSpaces to _width * _height.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected int _width;
    [SerializeField]
    [HideInInspector]
    protected int _height;
    [SerializeField]
    [HideInInspector]
    protected int _scale;
    [HideInInspector]
    [SerializeField]
    protected GridSpaceOrientation[] _gridSpaces;

    /// <summary>
    /// New cells start at the enum's default value and the scale at 1.
    /// </summary>
    public Grid (int w, int h)
    {
        _width = w;
        _height = h;
        _scale = 1;
        _gridSpaces = new GridSpaceOrientation[w * h];
    }

    /// <summary>
    /// Same as the two-argument form but with an explicit scale, which CreateMeshSection uses to
    /// size each block.
    /// </summary>
    public Grid (int w, int h, int s)
    {
        _width = w;
        _height = h;
        _scale = s;
        _gridSpaces = new GridSpaceOrientation[w * h];
    }

    /// <summary>
    /// Copies into a new array element by element, so later edits to either grid do not show in the
    /// other.
    /// </summary>
    public Grid (Grid g)
    {
        _width = g._width;
        _height = g._height;
        _scale = g._scale;
        _gridSpaces = new GridSpaceOrientation[g._gridSpaces.Length];
        for (int i=0;i<_gridSpaces.Length;i++)
        {
            _gridSpaces[i] = g._gridSpaces[i];
        }
    }

    /// <summary>
    /// Resizes while copying: each new cell takes the old cell at the same grid point, and points
    /// outside the old grid keep the default value. Orientations are not recomputed, so cells cut
    /// at the new edge keep their old shapes.
    /// </summary>
    public Grid (int w, int h, Grid g)
    {
        _width = w;
        _height = h;
        _scale = g._scale;
        _gridSpaces = new GridSpaceOrientation[w * h];
        for (int i=0;i<_gridSpaces.Length;i++)
        {
            GridPoint p = GridUtils.IndexToPoint(_width, _height, i);
            int oldIndex = GridUtils.PointToIndex(g._width, g._height, p);
            if (oldIndex < 0) continue;
            _gridSpaces[i] = g._gridSpaces[oldIndex];
        }
    }

    /// <summary>
    /// Pads the grid by the given number of cells on each side. Each new cell reads the old cell at
    /// its point shifted by left and bottom, with x clamped into the old width and y clamped below
    /// the old height, so padded columns and top rows repeat the nearest edge cell. For example,
    /// with left = 2, new x 0 maps to old x -2 and is clamped to 0.
    /// </summary>
    public Grid (Grid g, int left, int right, int top, int bottom)
    {
        _width = g.width + left + right;
        _height = g.height + top + bottom;
        _scale = g._scale;
        _gridSpaces = new GridSpaceOrientation[_width * _height];
        for (int i=0;i<_gridSpaces.Length;i++)
        {
            //Get new grid point
            GridPoint p = GridUtils.IndexToPoint(_width, _height, i);
            p.x = p.x - left;
            p.y = p.y - bottom;
            if (p.x < 0)
                p.x = 0;
            if (p.x >= g._width)
                p.x = g._width - 1;
            if (p.y < -1)
                continue;
            if (p.y >= g._height)
                p.y = g._height - 1;

            int oldIndex = GridUtils.PointToIndex(g._width, g._height, p);
            if (oldIndex < 0)
            {
                _gridSpaces[i] = GridSpaceOrientation.Bottom_Alone;
            }
            else
                _gridSpaces[i] = g._gridSpaces[oldIndex];
        }
        //Second pass to fix things
        for (int i=0;i<_gridSpaces.Length;i++)
        {
            //Get new grid point
            GridPoint p = GridUtils.IndexToPoint(_width, _height, i);
            p.x = p.x - left;
            p.y = p.y - bottom;
            // Only cells outside the copied rectangle are recomputed, and only after the first
            // pass has filled every cell, so each padded cell sees a complete neighbourhood;
            // SetGridOrientation also updates neighbours, which reaches the old edge cells beside
            // the padding.
            if (p.x >= 0 && p.x < g._width && p.y >= 0 && p.y < g._height)
                continue;

            SetGridOrientation(i, false);
        }
    }

    /// <summary>
    /// Reads the layout Serialize writes: three Int32 values for width, height and scale, a UInt16
    /// count, then count pairs of a UInt16 cell index and a byte orientation. Unlisted cells keep
    /// the default value, and the values read are stored without recomputation.
    /// </summary>
    public Grid (BinaryReader reader)
    {
        _width = reader.ReadInt32();
        _height = reader.ReadInt32();
        _scale = reader.ReadInt32();
        int count = reader.ReadUInt16();
        _gridSpaces = new GridSpaceOrientation[_width * _height];
        for (int i=0;i<count;i++)
        {
            int index = reader.ReadUInt16();
            _gridSpaces[index] = (GridSpaceOrientation)reader.ReadByte();
        }
    }

    public int width { get { return _width; } }
    public int height { get { return _height; } }
    public int scale { get { return _scale; } set { _scale = value; } }

    public GridSpaceOrientation[] gridSpaces { get { return _gridSpaces; } }

    public GridSpaceOrientation this[GridPoint p] 
    {
        get
        {
            // Points outside the grid read as None, so callers can probe neighbours without bounds
            // checks.
            int index = GridUtils.PointToIndex(_width, _height, p);
            if (index < 0)
                return GridSpaceOrientation.None;

            return _gridSpaces[index];
        }
        set
        {
            // Writes outside the grid are ignored. After storing, SetGridOrientation runs with
            // explicitValue false, so a non-None value may be replaced by one derived from its
            // surroundings, while None stays None and only reshapes the neighbours.
            int index = GridUtils.PointToIndex(_width, _height, p);
            if (index < 0)
                return;
            _gridSpaces[index] = value;
            SetGridOrientation(index, false);
        }       
    }

    /// <summary>
    /// True when no cell holds anything but None, which includes a grid with no cells.
    /// </summary>
    public bool empty
    {
        get
        {
            for (int i=0;i<_gridSpaces.Length;i++)
                if (_gridSpaces[i] != GridSpaceOrientation.None)
                    return false;
            return true;
        }
    }

    /// <summary>
    /// Unlike the indexer, index must already lie within the array, and explicitValue is passed on
    /// to GetSpaceOrientation for this cell and its neighbours.
    /// </summary>
    public void SetSpaceAtIndex(int index, GridSpaceOrientation val, bool explicitValue = false)
    {
        _gridSpaces[index] = val;
        SetGridOrientation(index, explicitValue);
    }

    /// <summary>
    /// GetConnectedPoints returns one flag byte per cell. Every cell whose byte carries selectedBit
    /// becomes All when val is true or None otherwise, and orientations are recomputed around each
    /// cell as it is written.
    /// </summary>
    public void FillGridAtIndex(int index, bool val)
    {
        byte[] checkedPoints = GridOrientationUtils.GetConnectedPoints(index, _width, _height, _gridSpaces, val);
        for (int i = 0; i < checkedPoints.Length; i++)
        {
            if ((checkedPoints[i] & GridOrientationUtils.selectedBit) != GridOrientationUtils.selectedBit)
                continue;
            _gridSpaces[i] = val ? GridSpaceOrientation.All : GridSpaceOrientation.None;
            SetGridOrientation(i, false);
        }
    }

    /// <summary>
    /// Returns the shifted selection after moving the cells. When the shifted one fails CheckValid,
    /// it returns the original selection and leaves the grid untouched, so the caller can always
    /// keep the returned value as the current selection.
    /// </summary>
    public GridSelection ShiftSelection(GridSelection selectedArea, int xMove, int yMove, bool dupe)
    {
        GridSelection newArea = selectedArea.GetShiftedSelection(xMove, yMove);
        if (!newArea.CheckValid(_width, _height))
            return selectedArea;
        MoveSelection(selectedArea, newArea, dupe);
        return newArea;
    }

    public void MoveSelection(GridSelection selectedArea, GridSelection newArea, bool dupe)
    {
        if (!selectedArea.CheckValid(_width, _height)) return;
        if (!newArea.CheckValid(_width, _height)) return;
        int subgridWidth = selectedArea.width;
        int subgridHeight = selectedArea.height;

        // The source is copied into a buffer before the destination is written, which lets the two
        // rectangles overlap; a one-cell shift would otherwise read cells already overwritten.
        // Without dupe, each source cell is cleared to None as it is read, so the moved area
        // leaves empty cells behind.
        GridSpaceOrientation[,] subgridRegion = new GridSpaceOrientation[subgridWidth, subgridHeight];
        for (int i=0;i<subgridWidth;i++)
        {
            for (int j=0;j<subgridHeight;j++)
            {
                GridPoint p = new GridPoint(selectedArea.start.x + i, selectedArea.start.y + j);
                int index = GridUtils.PointToIndex(_width, _height, p);
                subgridRegion[i,j] = _gridSpaces[index];
                if (dupe) continue;
                _gridSpaces[index] = GridSpaceOrientation.None;
            }
        }

        for (int i=0;i<subgridWidth;i++)
        {
            for (int j=0;j<subgridHeight;j++)
            {
                int index = GridUtils.PointToIndex(_width, _height, new GridPoint(newArea.start.x + i, newArea.start.y + j));
                _gridSpaces[index] = subgridRegion[i,j];
            }
        }

        // Orientations are recomputed over both rectangles only after every cell value is written,
        // so each cell is shaped against the final contents of its neighbourhood.
        for (int i=selectedArea.start.x;i<=selectedArea.end.x;i++)
        {
            for (int j=selectedArea.start.y;j<=selectedArea.end.y;j++)
            {
                int index = GridUtils.PointToIndex(_width, _height, new GridPoint(i,j));
                SetGridOrientation(index, false);
            }
        }

        for (int i=newArea.start.x;i<=newArea.end.x;i++)
        {
            for (int j=newArea.start.y;j<=newArea.end.y;j++)
            {
                int index = GridUtils.PointToIndex(_width, _height, new GridPoint(i,j));
                SetGridOrientation(index, false);
            }
        }
    }

    public Mesh CreateGridMesh(BlockCollection collection)
    {
        // Builds one mesh spanning every column.
        return CreateMeshSection(collection, 0, _width);
    }

    public void CreateMeshSections(BlockCollection collection, int sectionWidth)
    {
        // Splits the columns into sectionWidth-wide strips, each on a new GameObject using the
        // collection's material, and a narrower last strip takes any remainder. Example: width 50
        // and sectionWidth 16 give columns 0–16, 16–32 and 32–48 as grid_mesh_0 to grid_mesh_2,
        // plus grid_mesh_3 for columns 48–50.
        int fullSections = _width / sectionWidth;
        int leftover = _width - fullSections * sectionWidth;

        for (int i=0;i<fullSections;i++)
        {
            int startP = i * sectionWidth;
            int endP = (i+1) * sectionWidth;
            GameObject go = new GameObject("grid_mesh_" + i);
            MeshFilter m = go.AddComponent<MeshFilter>();
            m.sharedMesh = CreateMeshSection(collection, startP, endP);

            MeshRenderer r = go.AddComponent<MeshRenderer>();
            r.sharedMaterial = collection.material;
        }

        if (leftover > 0)
        {
            int startP = fullSections * sectionWidth;
            int endP = _width;
            GameObject go = new GameObject("grid_mesh_" + fullSections);
            MeshFilter m = go.AddComponent<MeshFilter>();
            m.sharedMesh = CreateMeshSection(collection, startP, endP);

            MeshRenderer r = go.AddComponent<MeshRenderer>();
            r.sharedMaterial = collection.material;
        }
    }

    public byte[] GetEdges(List<GridPoint> startPoints)
    {
        return GridOrientationUtils.GetEdges(_width, _height, _gridSpaces, startPoints);
    }

    public byte[] GetEdges()
    {
        return GridOrientationUtils.GetEdges(_width, _height, _gridSpaces);
    }

    public List<BlockColliderData> SampleBlockColliders(byte[] edges, bool createBorders)
    {
        // Collider sampling passes a fixed scale of 1.0 rather than _scale.
        return GridOrientationUtils.SampleBlockColliders(_width, _height, edges, createBorders, 1.0f);
    }

    public List<AngledColliderData> SampleAngledColliders(byte[] edges)
    {
        return GridOrientationUtils.SampleAngledColliders(_width, _height, edges, gridSpaces, 1.0f);
    }

    public Mesh GenerateShadows(Color color, float lightingAngle, float distance)
    {
        // Each ShadowData becomes one quad of four vertices and two triangles, (0,1,2) and (1,3,2)
        // relative to its first vertex. For the second entry, these are vertices 4–7 written into
        // triangle slots 6–11.
        List<ShadowData> shadowData = GridOrientationUtils.GenerateShadows(this, lightingAngle, distance);
        Vector3[] vertices = new Vector3[shadowData.Count * 4];
        int[] triangles = new int[shadowData.Count * 6];
        Color[] colors = new Color[vertices.Length];
        for (int i=0;i<shadowData.Count;i++)
        {
            int vIndex = i * 4;
            int tIndex = i * 6;
            vertices[vIndex] = shadowData[i].topLeft;
            vertices[vIndex + 1] = shadowData[i].topRight;
            vertices[vIndex + 2] = shadowData[i].bottomLeft;
            vertices[vIndex + 3] = shadowData[i].bottomRight;

            // Top corners take the given colour and bottom corners white, so vertex colour
            // interpolation fades the shadow across the quad.
            colors[vIndex] = color;
            colors[vIndex+1] = color;
            colors[vIndex+2] = Color.white;
            colors[vIndex+3] = Color.white;

            triangles[tIndex] = vIndex;
            triangles[tIndex + 1] = vIndex + 1;
            triangles[tIndex + 2] = vIndex + 2;
            triangles[tIndex + 3] = vIndex + 1;
            triangles[tIndex + 4] = vIndex + 3;
            triangles[tIndex + 5] = vIndex + 2;
        }

        Mesh shadowMesh = new Mesh();
        shadowMesh.vertices = vertices;
        shadowMesh.triangles = triangles;
        shadowMesh.colors = colors;
        return shadowMesh;
    }

    public List<BoxCollider> GenerateColliders(int layer, List<GridPoint> startPoints, bool createBorders = true)
    {
        // Edge data is computed once and shared by both samplers. The returned list holds the
        // block colliders first, then the angled ones, each on a new GameObject on the given
        // layer.
        byte[] edgePointData = GetEdges(startPoints);
        List<BlockColliderData> colliderData = SampleBlockColliders(edgePointData, createBorders);
        List<AngledColliderData> angledColliders = SampleAngledColliders(edgePointData);
        List<BoxCollider> colliders = new List<BoxCollider>(colliderData.Count + angledColliders.Count);
        for (int i=0;i<colliderData.Count;i++)
        {
            BoxCollider coll = CreateBlockCollider(colliderData[i], layer);
            colliders.Add(coll);
        }
        for (int i=0;i<angledColliders.Count;i++)
        {
            BoxCollider coll = CreateAngledCollider(angledColliders[i], layer);
            colliders.Add(coll);
        }
        return colliders;
    }

    public List<BoxCollider> GenerateColliders(int layer, bool createBorders = true)
    {
        // Same as the overload above, but the edges come from GetEdges without start points.
        byte[] edgePointData = GetEdges();
        List<BlockColliderData> colliderData = SampleBlockColliders(edgePointData, createBorders);
        List<AngledColliderData> angledColliders = SampleAngledColliders(edgePointData);
        List<BoxCollider> colliders = new List<BoxCollider>(colliderData.Count + angledColliders.Count);
        for (int i=0;i<colliderData.Count;i++)
        {
            BoxCollider coll = CreateBlockCollider(colliderData[i], layer);
            colliders.Add(coll);
        }
        for (int i=0;i<angledColliders.Count;i++)
        {
            BoxCollider coll = CreateAngledCollider(angledColliders[i], layer);
            colliders.Add(coll);
        }
        return colliders;
    }

    public BoxCollider CreateBlockCollider(BlockColliderData data, int layer)
    {
        GameObject go = new GameObject("block_collider");
        BoxCollider coll = go.AddComponent<BoxCollider>();
        go.transform.position = data.position;
        coll.size = data.scale;
        go.layer = layer;
        return coll;
    }

    public BoxCollider CreateAngledCollider(AngledColliderData data, int layer)
    {
        GameObject go = new GameObject("angled_collider");
        BoxCollider coll = go.AddComponent<BoxCollider>();
        Transform goTransform = go.transform;
        goTransform.position = data.position;
        // Turns the transform's up axis toward the diagonal matching the direction; any other
        // direction leaves the default rotation.
        switch (data.direction)
        {
            case GridSpaceOrientation.Upper_Left_Angled:
            goTransform.up = new Vector3(-0.7f, 0.7f, 0f); 
            break;
            case GridSpaceOrientation.Upper_Right_Angled:
            goTransform.up = new Vector3(0.7f, 0.7f, 0f);
            break;
            case GridSpaceOrientation.Bottom_Left_Angled:
            goTransform.up = new Vector3(-0.7f, -0.7f, 0f);
            break;
            case GridSpaceOrientation.Bottom_Right_Angled:
            goTransform.up = new Vector3(0.7f, -0.7f, 0f);
            break;
        }
        // The box is stretched along x by angledColliderXScale and given angledColliderYScale as
        // its thickness. The centre offset moves it down along local up by half that thickness, so
        // its top face passes through data.position.
        coll.size = new Vector3(data.scale.x * angledColliderXScale, angledColliderYScale, data.scale.z);
        coll.center = new Vector3(0f, -angledColliderYScale / 2.0f, 0f);

        go.layer = layer;
        return coll;
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(_width);
        writer.Write(_height);
        writer.Write(_scale);
        // The count is unknown until the cells are scanned, so a zero placeholder is written, its
        // position is remembered and it is patched afterwards; this needs a seekable stream. Only
        // non-None cells are written, each as a UInt16 index and a byte, so indices and the count
        // are 16-bit values.
        long countPos = writer.BaseStream.Position;
        writer.Write((ushort)0);
        ushort count = 0;
        for (int i=0;i<_gridSpaces.Length;i++)
        {
            if (_gridSpaces[i] == GridSpaceOrientation.None) continue;
            writer.Write((ushort)i);
            writer.Write((byte)_gridSpaces[i]);
            count++;
        }
        writer.BaseStream.Position = countPos;
        writer.Write(count);
        // Returns the write position to the end, so later writes append after this grid rather
        // than over its cells.
        writer.Seek(0, SeekOrigin.End);
    }

    public void RemoveSections(int[] sections, int sectionWidth)
    {
        int fullSections = _width / sectionWidth;
        // Example: a width of 48, a section width of 16 and one removed section give 32.
        int newWidth = _width - sectionWidth * sections.Length;
        GridSpaceOrientation[] newGridSpaces = new GridSpaceOrientation[newWidth * _height];
        // Kept sections are packed to the left in their original order: newCounter counts the
        // sections copied so far and sets each one's new start column. Cells are copied unchanged,
        // no orientation is recomputed along the new seams, and the height stays the same.
        int newCounter = 0;
        for (int i=0;i<fullSections;i++)
        {
            if (System.Array.IndexOf(sections, i) >= 0) continue;
            int startP = i * sectionWidth;
            int newStartP = newCounter * sectionWidth;
            for (int j=0;j<sectionWidth;j++)
            {
                int p = j + startP;
                int np = j + newStartP;
                for (int k=0;k<_height;k++)
                {
                    int oldIndex = GridUtils.PointToIndex(_width, _height, new GridPoint(p, k));
                    int newIndex = GridUtils.PointToIndex(newWidth, _height, new GridPoint(np, k));
                    newGridSpaces[newIndex] = _gridSpaces[oldIndex];
                }
            }
            newCounter++;
        }
        _width = newWidth;
        _gridSpaces = newGridSpaces;
    }

    /// <summary> Adjusts the grid size (truncating or expanding the grid) </summary>
    protected void AdjustSize(int w, int h)
    {
        // Cells keep their grid point, points the old grid lacks get the default value, and no
        // orientation is recomputed.
        GridSpaceOrientation[] newGrid = new GridSpaceOrientation[w * h];
        for (int i=0;i<newGrid.Length;i++)
        {
            GridPoint p = GridUtils.IndexToPoint(w, h, i);
            int oldIndex = GridUtils.PointToIndex(_width, _height, p);
            if (oldIndex < 0) continue;
            newGrid[i] = _gridSpaces[oldIndex];
        }
        _width = w;
        _height = h;
        _gridSpaces = newGrid;
    }

    /// <summary> Goes through this index and all surrounding indices and sets their grid orientations </summary>
    protected void SetGridOrientation(int index, bool explicitValue)
    {
        // Negative entries from GetSurroundingIndices are skipped.
        int[] indices = GridOrientationUtils.GetSurroundingIndices(_width, _height, index);
        int[] localizedIndices = new int[25];
        for (int i=0;i<indices.Length;i++)
        {
            int v = indices[i];
            if (v < 0) continue;
            // Empty cells stay empty; only filled cells are reshaped.
            if (_gridSpaces[v] == GridSpaceOrientation.None)
                continue;
            // The same 25-slot buffer is refilled for each cell with the 5×5 window of radius 2
            // around it, which GetSpaceOrientation reads together with the cell array.
            GridUtils.FillLocalizedIndices(localizedIndices, _width, _height, v, 2);
            _gridSpaces[v] = GridOrientationUtils.GetSpaceOrientation(localizedIndices, _gridSpaces, explicitValue);
        }
    }

    protected Mesh CreateMeshSection(BlockCollection collection, int startX, int endX)
    {
        List<CombineInstance> combineInstances = new List<CombineInstance>((endX - startX) * _height);
        // The matrix starts as all zeros. Columns 0 to 2 give a uniform _scale, and column 3 is
        // rewritten for each cell with its position at z -5.
        Matrix4x4 trs = new Matrix4x4();
        //At the moment, we assume that there's no nonuniform scaling
        trs.SetColumn(0, Vector3.right * _scale);
        trs.SetColumn(1, Vector3.up * _scale);
        trs.SetColumn(2, Vector3.forward * _scale);

        for (int i=startX;i<endX;i++)
        {
            for (int j=0;j<_height;j++)
            {
                int index = GridUtils.PointToIndex(_width, _height, new GridPoint(i, j));
                // Empty cells add nothing. Each filled cell contributes the first block mesh of
                // its orientation, found in collection.orientations by the enum's numeric value.
                if (_gridSpaces[index] == GridSpaceOrientation.None) continue;
                Vector3 pos = GridUtils.PositionAtIndex(_width, _height, index, _scale);
                trs.SetColumn(3, new Vector4(pos.x, pos.y, -5.0f, 0.0f));

                CombineInstance instance = new CombineInstance();
                instance.mesh = collection.orientations[(int)_gridSpaces[index]].blocks[0];
                instance.subMeshIndex = 0;
                instance.transform = trs;
                combineInstances.Add(instance);
            }
        }

        Mesh gridMesh = new Mesh();
        // Merging into a single submesh and applying each instance's transform yields one mesh for
        // the section.
        gridMesh.CombineMeshes(combineInstances.ToArray(), true, true);
        gridMesh.RecalculateBounds();
        return gridMesh;
    }

}
