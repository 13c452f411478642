/*
 * Stretches several meshes together by moving only the vertices that lie beyond four lines set in
 * this object's local space. Awake samples each filter's mesh once into a SampledMesh, which
 * records the vertices past each line and their parent-space positions. SetOffsets hands the same
 * four offsets to every sampled mesh, which moves those vertices and writes them back to its mesh.
 */
using UnityEngine;

/// <summary>
/// Applies the same slicing to several meshes, measured in this object's local space.
/// </summary>
public class SlicedMultiMesh : MonoBehaviour {

    public MeshFilter[] filters;
    /// <summary>
    /// Lines are compared strictly, so a vertex lying exactly on a line is not moved by that side's
    /// offset.
    /// </summary>
    public float top;
    public float bottom;
    public float right;
    public float left;

    protected Transform _transform;
    protected SampledMesh[] _sampledMeshes;

    private void Awake()
    {
        _transform = transform;
        // Sized from filters, which must therefore be assigned before Awake; filters added later
        // are never sampled.
        _sampledMeshes = new SampledMesh[filters.Length];

        for (int i = 0; i < _sampledMeshes.Length; i++)
        {
            // Each mesh is sampled once at Awake, so the lines must be set before then.
            _sampledMeshes[i] = new SampledMesh(top, bottom, left, right, filters[i], _transform);
        }
    }

    /// <summary>
    /// Each offset is how far that side's vertices move from their sampled positions, in this
    /// object's local units. For example, with top 0.5, a vertex sampled at y 0.7 goes to 0.9 for a
    /// topOffset of 0.2.
    /// </summary>
    public void SetOffsets(float topOffset, float bottomOffset, float leftOffset, float rightOffset)
    {
        for (int i = 0; i < _sampledMeshes.Length; i++)
        {
            _sampledMeshes[i].SetVerts(topOffset, bottomOffset, leftOffset, rightOffset);
        }
    }

    protected class SampledMesh
    {
        protected Vector3[] _verts;
        protected Vector3[] _originalVerts;

        protected int[] _topIndices;
        protected int[] _bottomIndices;
        protected int[] _rightIndices;
        protected int[] _leftIndices;

        protected Mesh _mesh;
        protected Matrix4x4 _parentToLocal;

        public SampledMesh(float t, float b, float l, float r, MeshFilter f, Transform parent)
        {
            Transform ft = f.transform;
            // Reading mesh gives this filter its own mesh instance, so the edits below leave the
            // shared asset unchanged.
            _mesh = f.mesh;
            // Computed once; if either transform later moves relative to the other, SetVerts still
            // converts with this old matrix.
            _parentToLocal = ft.worldToLocalMatrix * parent.localToWorldMatrix;

            _verts = _mesh.vertices;
            _originalVerts = new Vector3[_verts.Length];

            System.Collections.Generic.List<int> top = new System.Collections.Generic.List<int>(_verts.Length);
            System.Collections.Generic.List<int> bottom = new System.Collections.Generic.List<int>(_verts.Length);
            System.Collections.Generic.List<int> right = new System.Collections.Generic.List<int>(_verts.Length);
            System.Collections.Generic.List<int> left = new System.Collections.Generic.List<int>(_verts.Length);

            for (int i = 0; i < _verts.Length; i++)
            {
                // Converts the vertex into the parent's space to compare it with the lines shared
                // by every mesh.
                Vector3 p = parent.InverseTransformPoint(ft.TransformPoint(_verts[i]));

                // The four tests are independent, so a corner vertex can land in two lists and
                // move on both axes.
                if (p.y > t)
                {
                    top.Add(i);
                }
                if (p.y < b)
                {
                    bottom.Add(i);
                }
                if (p.x < l)
                {
                    left.Add(i);
                }
                if (p.x > r)
                {
                    right.Add(i);
                }

                // Keeps the parent-space position; SetVerts moves it there and turns it back into
                // the mesh's local space.
                _verts[i] = p;
                _originalVerts[i] = p;
            }

            _topIndices = top.ToArray();
            _bottomIndices = bottom.ToArray();
            _leftIndices = left.ToArray();
            _rightIndices = right.ToArray();
        }

        /// <summary>
        /// Offsets are added to the sampled positions each time, so calls replace one another
        /// rather than add up.
        /// </summary>
        public void SetVerts(float topOffset, float bottomOffset, float leftOffset, float rightOffset)
        {
            for (int i = 0; i < _topIndices.Length; i++)
            {
                int j = _topIndices[i];
                _verts[j].y = _originalVerts[j].y + topOffset;
            }

            // If top lies below bottom, a vertex can be in both lists; this loop runs after the
            // top loop, so the bottom offset wins.
            for (int i = 0; i < _bottomIndices.Length; i++)
            {
                int j = _bottomIndices[i];
                _verts[j].y = _originalVerts[j].y + bottomOffset;
            }

            for (int i = 0; i < _leftIndices.Length; i++)
            {
                int j = _leftIndices[i];
                _verts[j].x = _originalVerts[j].x + leftOffset;
            }

            for (int i = 0; i < _rightIndices.Length; i++)
            {
                int j = _rightIndices[i];
                _verts[j].x = _originalVerts[j].x + rightOffset;
            }
            
            // Every vertex is converted, moved or not, because _verts holds parent-space
            // positions.
            Vector3[] localVerts = new Vector3[_verts.Length];
            for (int i = 0; i < localVerts.Length; i++)
            {
                localVerts[i] = _parentToLocal.MultiplyPoint3x4(_verts[i]);
            }
            _mesh.vertices = localVerts;
            // Bounds are recalculated so that culling uses the moved vertices.
            _mesh.RecalculateBounds();
        }
    }
}
