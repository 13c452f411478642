/*
 * Stretches a mesh like a frame so that it fits target bounds. Awake copies the mesh's vertices
 * and sorts those beyond the top, bottom, left and right thresholds into edge groups. FitToBounds
 * then shifts each group by how far the target's edge lies from the matching edge of frameBounds.
 * It always starts from the original positions, so repeated calls don't add up.
 */
using UnityEngine;

public class SlicedMesh : MonoBehaviour
{
    public float top;
    public float bottom;
    public float right;
    public float left;
    public Vector3 offset;
    public Bounds frameBounds;

    protected Mesh _mesh;
    protected Transform _transform;
    protected float _offset;

    protected Vector3[] _verts;
    protected Vector3[] _originalVerts;
    protected int[] _topIndices;
    protected int[] _bottomIndices;
    protected int[] _rightIndices;
    protected int[] _leftIndices;

    private void Awake()
    {
        // MeshFilter.mesh returns this object's own mesh instance, so the vertex edits do not
        // change the shared asset.
        _mesh = GetComponent<MeshFilter>().mesh;
        _transform = transform;

        SampleMesh();
    }

    public void FitToBounds(Bounds b, bool transformBounds = true)
    {
        // Moves the object to the target center plus offset and converts the bounds into local
        // space, so they can be compared with frameBounds.
        if (transformBounds)
        {
            _transform.position = b.center + offset;
            Vector3 max = _transform.InverseTransformPoint(b.max);
            Vector3 min = _transform.InverseTransformPoint(b.min);
            b.SetMinMax(min, max);
        }

        // Each shift is limited so that an edge group never crosses its axis. Top vertices start
        // above top and can move down by at most top, so they stay above y = 0. With a frameBounds
        // max.y of 1 and top of 0.5, a target max.y of 3 moves them up by 2, while a target of 0.2
        // gives -0.8, which is clamped to -0.5.
        float t = Mathf.Max(b.max.y - frameBounds.max.y, -top);
        float ba = Mathf.Min(b.min.y - frameBounds.min.y, -bottom);
        float le = Mathf.Min(b.min.x - frameBounds.min.x, -left);
        float ri = Mathf.Max(b.max.x - frameBounds.max.x, -right);

        for (int i = 0; i < _topIndices.Length; i++)
        {
            int j = _topIndices[i];
            _verts[j].y = _originalVerts[j].y + t;
        }

        for (int i = 0; i < _bottomIndices.Length; i++)
        {
            int j = _bottomIndices[i];
            _verts[j].y = _originalVerts[j].y + ba;
        }

        for (int i = 0; i < _leftIndices.Length; i++)
        {
            int j = _leftIndices[i];
            _verts[j].x = _originalVerts[j].x + le;
        }

        for (int i = 0; i < _rightIndices.Length; i++)
        {
            int j = _rightIndices[i];
            _verts[j].x = _originalVerts[j].x + ri;
        }

        _mesh.vertices = _verts;
        _mesh.RecalculateBounds();
    }

    protected void SampleMesh()
    {
        _verts = _mesh.vertices;
        _originalVerts = new Vector3[_verts.Length];

        System.Collections.Generic.List<int> t = new System.Collections.Generic.List<int>(_verts.Length);
        System.Collections.Generic.List<int> ba = new System.Collections.Generic.List<int>(_verts.Length);
        System.Collections.Generic.List<int> r = new System.Collections.Generic.List<int>(_verts.Length);
        System.Collections.Generic.List<int> le = new System.Collections.Generic.List<int>(_verts.Length);

        // A corner vertex can fall into two groups and then moves on both axes.
        for (int i = 0; i < _verts.Length; i++)
        {
            if (_verts[i].y > top)
            {
                t.Add(i);
            }
            if (_verts[i].y < bottom)
            {
                ba.Add(i);
            }
            if (_verts[i].x < left)
            {
                le.Add(i);
            }
            if (_verts[i].x > right)
            {
                r.Add(i);
            }

            _originalVerts[i] = _verts[i];
        }

        _topIndices = t.ToArray();
        _bottomIndices = ba.ToArray();
        _leftIndices = le.ToArray();
        _rightIndices = r.ToArray();
    }
}
