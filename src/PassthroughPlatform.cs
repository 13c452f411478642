/*
 * Turns a fixed-width strip into one combined mesh with a box collider when play starts. Smooth
 * looks one tile past each end in the level grid and marks any empty side for a cap piece. It must
 * run before OnPlay to affect the mesh. GenerateMesh then lays the caps and random fill pieces
 * centred on the origin.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[RequireComponent( typeof( MeshRenderer ) )]
[RequireComponent( typeof( BoxCollider ) )]
[RequireComponent( typeof( MeshFilter ) )]
public class PassthroughPlatform : SaveableObject
{
    public Mesh         leftMesh;
    public Mesh         rightMesh;
    public Mesh[]       fillMeshes;

    /// <summary>
    /// Set only by Smooth and never cleared here, so a later Smooth that finds both ends filled
    /// keeps earlier caps.
    /// </summary>
    protected bool      _smoothLeft;
    protected bool      _smoothRight;

    [HideInInspector]
    [SerializeField]
    protected int       _width = 2;

    #region Public Members

    public int width
    {
        get { return _width; }
        set
        {
            // Values below 2 become 2; the collider resizes at once, while the mesh changes only
            // when GenerateMesh runs again.
            int w = Mathf.Max( value, 2 );

            if ( w == _width )
                return;

            _width = w;
            ResizeCollider();
        }
    }

    #endregion

    #region Overriden functions

    /// <summary>
    /// Only width is written; the smoothing flags are not, so caps depend on Smooth running again
    /// after loading.
    /// </summary>
    public override void SerializeData(BinaryWriter writer)
    {
        base.SerializeData( writer );
        writer.Write( _width );
    }

    public override void DeserializeData(BinaryReader reader, byte version)
    {
        base.DeserializeData( reader, version );
        _width = reader.ReadInt32();
    }

    public override void OnPlay()
    {
        base.OnPlay();

        GetComponent<MeshFilter>().sharedMesh = GenerateMesh();
        ResizeCollider();
    }

    #endregion

    #region Public functions

    /// <summary>
    /// Tile centres start at -width/2 + 0.5 in unit steps, so width 4 gives -1.5, -0.5, 0.5, 1.5
    /// and width 3 gives -1, 0, 1. Each cap takes one slot from the fill count. The right cap goes
    /// straight to the last centre, and fill starts after any left cap.
    /// </summary>
    public Mesh GenerateMesh()
    {
        int     fillWidth = _width;
        List<CombineInstance>   instances = new List<CombineInstance>( _width );

        // On odd or even matters where the tile starts
        Vector3     position = new Vector3(
                                   -_width * 0.5f + 0.5f,
                                   0.0f,
                                   -5.0f
                               );

        // Do we need a start tile?
        if ( _smoothLeft )
        {
            fillWidth--;

            // Add a start tile
            instances.Add( CombineMesh( leftMesh, position ) );

            position.x += 1.0f;
        }

        // Do we need an end tile?
        if ( _smoothRight )
        {
            fillWidth--;

            // Add an end tile
            instances.Add( CombineMesh( rightMesh, new Vector3( _width * 0.5f - 0.5f, 0.0f, -5.0f ) ) );
        }

        // We should be at the right start position now - add fill
        for ( int i = 0; i < fillWidth; ++i )
        {
            Vector3    p = position + new Vector3( i, 0.0f, 0.0f );

            // Add combine instance
            instances.Add( CombineMesh( fillMeshes[Random.Range( 0, fillMeshes.Length )], p ) );
        }

        // Create the mesh
        Mesh        m = new Mesh();
        m.CombineMeshes( instances.ToArray() );

        return m;
    }

    public void Smooth( Grid g )
    {
        Vector3    v = transform.position;

        // Make a vector to our corners
        Vector3     dir = new Vector3( _width * 0.5f + 0.5f, 0.0f, 0.0f );

        // Check our two end positions for tile status
        GridPoint     pstart = GridUtils.PointAtPosition( g.width, g.height, v - dir,  false, g.scale );
        GridPoint     pend = GridUtils.PointAtPosition( g.width, g.height, v + dir, false, g.scale );

        // Is there empty space at either end?
        if ( g[pstart] == GridSpaceOrientation.None )
            _smoothLeft = true;

        if ( g[pend] == GridSpaceOrientation.None )
            _smoothRight = true;
    }

    #endregion

    #region Protected functions

    /// <summary>
    /// Fills the first three columns with the unit axes and the last with position, so the piece is
    /// placed at position without rotation or scale.
    /// </summary>
    protected CombineInstance CombineMesh( Mesh m, Vector3 position )
    {
        var matrix = new Matrix4x4();
        matrix.SetColumn(0, Vector3.right);
        matrix.SetColumn(1, Vector3.up);
        matrix.SetColumn(2, Vector3.forward);
        matrix.SetColumn(3, new Vector4(position.x, position.y, position.z, 0.0f));

        return new CombineInstance()
        {
            mesh = m,
            subMeshIndex = 0,
            transform = matrix
        };
    }
    
    /// <summary>
    /// RequireComponent guarantees the BoxCollider this cast expects; the box is centred like the
    /// tiles, with a fixed depth of 30.
    /// </summary>
    protected void ResizeCollider()
    {
        // Create a collider
        BoxCollider    coll = GetComponent<Collider>() as BoxCollider;

        // Set size and position
        coll.center = Vector3.zero;
        coll.size = new Vector3( _width, 1.0f, 30.0f );
    }
    #endregion
}
