/*
 * Builds a quad parented to the camera at the far clip plane. As the camera moves sideways, it
 * scrolls two texture layers of its material at different rates, giving a parallax backdrop.
 * Create must run before LateUpdate, because it sets the transform, material and scale used there.
 */
using UnityEngine;

public class Background : MonoBehaviour {
	protected const float aspect = 1.77778f;
	protected Transform _transform;
	protected float _moveScale;
	protected Material _material;
	protected Vector2 _backLayerOffset;
	protected Vector2 _frontLayerOffset;
	protected Vector3 _lastPosition;

	void LateUpdate () {
		// Movement is scaled by 0.5 / orthographicSize; with size 5 that is 0.1, so moving 10
		// units gives 1, shifting the back layer 0.25 and the front 0.5.
		float diff = (_transform.position.x - _lastPosition.x) * _moveScale;
		_lastPosition = _transform.position;
		// Back Layer
		_backLayerOffset.x += diff * 0.25f;
		// Subtracting the floor wraps the offset into [0,1), so 1.3 becomes 0.3 and the value
		// never grows without bound.
		_backLayerOffset.x -= Mathf.Floor (_backLayerOffset.x);
		_material.SetTextureOffset ("_MainTex", _backLayerOffset);
		// Front Layer
		_frontLayerOffset.x += diff * 0.5f;
		_frontLayerOffset.x -= Mathf.Floor (_frontLayerOffset.x);
		_material.SetTextureOffset ("_Parallax", _frontLayerOffset);
	}

	public void Create(Camera c, Material mat) {
		float halfH = c.orthographicSize;
		float halfV = -c.orthographicSize;
		// The quad is aspect times wider than tall, and U spans 0 to aspect, so one texture unit
		// covers a square area.
		float halfW = -halfH * aspect;
		float halfW2 = -halfW;
		float distance = c.farClipPlane - 0.5f;	
	
		Transform t = transform;
		t.parent = c.transform;
		t.localPosition = Vector3.zero;

		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { 
			new Vector3(halfW,	halfH, distance),
			new Vector3(halfW2, halfH, distance),
			new Vector3(halfW,  halfV, distance),
			new Vector3(halfW2, halfV, distance)
		};

		mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };

		mesh.uv = new Vector2[] { 
			new Vector2(0f, 1f),
			new Vector2(aspect, 1f),
			new Vector2(0f, 0f),
			new Vector2(aspect, 0f)
		};

		// The copy keeps per-frame offset changes off the shared material asset.
		_material = Instantiate(mat);

		MeshFilter mf = gameObject.AddComponent<MeshFilter>();
		mf.sharedMesh = mesh;

		MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
		mr.sharedMaterial = _material;

		_transform = transform;
		_moveScale = 0.5f / c.orthographicSize;
		_lastPosition = transform.position;
	}
}
