using UnityEngine;

/// <summary>
/// Draws one arc of a bullet path preview as a strip of quads. Each segment ends at its position
/// and reaches back along its direction by its length; only the first count segments set by
/// ApplySegmentChanges are shown.
/// </summary>
public class ArcDrawer
{
	protected Transform _transform;
	protected Mesh _mesh;
	protected float _width;

	protected Vector3[] _ends;
	protected Vector3[] _directions;
	protected float[] _lengths;

	protected Vector3[] _vertices;
	protected Vector2[] _uvs;

	public ArcDrawer(Transform parent, int segments, float width, Material material)
	{
		_width = width;

		_ends = new Vector3[segments];
		_directions = new Vector3[segments];
		_lengths = new float[segments];

		_vertices = new Vector3[segments * 4];
		_uvs = new Vector2[segments * 4];
		int[] triangles = new int[segments * 6];
		for (int i = 0; i < segments; i++)
		{
			int v = i * 4;
			int t = i * 6;
			triangles[t] = v;
			triangles[t + 1] = v + 2;
			triangles[t + 2] = v + 1;
			triangles[t + 3] = v + 1;
			triangles[t + 4] = v + 2;
			triangles[t + 5] = v + 3;
		}

		GameObject go = new GameObject("_arc");
		_transform = go.transform;
		_transform.SetParent(parent, false);

		_mesh = new Mesh();
		_mesh.vertices = _vertices;
		_mesh.uv = _uvs;
		_mesh.triangles = triangles;

		go.AddComponent<MeshFilter>().sharedMesh = _mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
	}

	public void SetSegment(int index, Vector3 position, Vector3 direction, float length)
	{
		if (index < 0 || index >= _ends.Length)
			return;

		_ends[index] = position;
		_directions[index] = direction;
		_lengths[index] = length;
	}

	/// <summary>
	/// Rebuilds the mesh from the first count segments; the rest collapse to nothing. The texture
	/// runs along the arc, one unit of u per unit of length.
	/// </summary>
	public void ApplySegmentChanges(int count)
	{
		float u = 0f;
		for (int i = 0; i < _ends.Length; i++)
		{
			int v = i * 4;
			if (i >= count)
			{
				_vertices[v] = _vertices[v + 1] = _vertices[v + 2] = _vertices[v + 3] = Vector3.zero;
				continue;
			}

			Vector3 dir = _directions[i];
			Vector3 side = new Vector3(-dir.y, dir.x, 0f) * (_width * 0.5f);
			Vector3 end = _ends[i];
			Vector3 start = end - dir * _lengths[i];

			_vertices[v] = _transform.InverseTransformPoint(start - side);
			_vertices[v + 1] = _transform.InverseTransformPoint(start + side);
			_vertices[v + 2] = _transform.InverseTransformPoint(end - side);
			_vertices[v + 3] = _transform.InverseTransformPoint(end + side);

			_uvs[v] = new Vector2(u, 0f);
			_uvs[v + 1] = new Vector2(u, 1f);
			u += _lengths[i];
			_uvs[v + 2] = new Vector2(u, 0f);
			_uvs[v + 3] = new Vector2(u, 1f);
		}

		_mesh.vertices = _vertices;
		_mesh.uv = _uvs;
		_mesh.RecalculateBounds();
	}
}
