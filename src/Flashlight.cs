/*
 * Draws 2D shadows from box colliders inside its sphere trigger as one mesh of up to 40 quads, one
 * per caster. Trigger events keep the caster list, whose order fixes each caster's quad slot;
 * LateUpdate pins the light to z 0 facing world forward, writes each caster's quad through
 * PositionShadowSquare and sends the vertex array to the mesh. Slots past the list's end stay
 * zeroed so they draw nothing.
 */
using UnityEngine;

using System.Collections.Generic;

[RequireComponent (typeof (SphereCollider))]
public class Flashlight : MonoBehaviour
{
	public const int shadowCount = 40;
	public Material shadowMaterial;
	
	protected Mesh _shadowMesh;
	protected List<BoxCollider> _boxCasters;
	protected Transform _transform;
	protected Vector3[] _shadowVerts;
	
	private void Awake()
	{
		_transform = transform;
		
		_boxCasters = new List<BoxCollider>(shadowCount);
		_shadowMesh = CreateShadows();
		gameObject.AddComponent<MeshFilter>().sharedMesh = _shadowMesh;
		gameObject.AddComponent<MeshRenderer>().sharedMaterial = shadowMaterial;
	}
	
	private void OnTriggerEnter(Collider other)
	{
		// The mesh has a fixed number of quads, so casters past shadowCount are ignored and are
		// not added later unless they enter again.
		if (_boxCasters.Count >= shadowCount)
			return;

		BoxCollider box = other as BoxCollider;
		
		if (!box)
			return;
		
		if (_boxCasters.Contains(box))
			return;
		
		_boxCasters.Add(box);
	}
	
	private void OnTriggerExit(Collider other)
	{
		BoxCollider box = other as BoxCollider;
		
		if (!box)
			return;
		
		if (!_boxCasters.Remove(box))
			return;
		
		// Removal shifts later casters down one slot, so the old last slot at index Count is no
		// longer rewritten and must be zeroed; when the list empties LateUpdate returns early, so
		// the mesh is updated here.
		int vertexIndex = _boxCasters.Count * 4;
		
		_shadowVerts[vertexIndex] = Vector3.zero;
		_shadowVerts[vertexIndex + 1] = Vector3.zero;
		_shadowVerts[vertexIndex + 2] = Vector3.zero;
		_shadowVerts[vertexIndex + 3] = Vector3.zero;
		
		if (vertexIndex == 0)
			_shadowMesh.vertices = _shadowVerts;
	}
	
	private void LateUpdate()
	{
		// Keeps the light on its parent's origin but flattened to z 0 and facing world forward, so
		// its local axes line up with the world's xy plane.
		_transform.localPosition = Vector3.zero;
		
		Vector3 position = _transform.position;
		position.z = 0;
		_transform.position = position;
		
		_transform.forward = Vector3.forward;
		
		if (_boxCasters.Count == 0)
			return;
		
		if (_boxCasters.Count != 0)
		{
			for (int i = 0; i < _boxCasters.Count; i++)
			{
				PositionShadowSquare(_boxCasters[i], i);
			}
			
			_shadowMesh.vertices = _shadowVerts;
		}
	}
	
	protected void PositionShadowSquare(BoxCollider c, int index)
	{
		Transform collidersTransform = c.transform;
		
		// Light position in the collider's local space with depth dropped, so region tests and
		// extrusion work in the box's own xy plane.
		Vector3 casterRelativeLightPos = collidersTransform.InverseTransformPoint(_transform.position);
		casterRelativeLightPos.z = 0;
		
		Vector3 casterSize = c.size * 0.5f;
		
		const byte code_top_left = 10;
		const byte code_top_right = 20;
		const byte code_bottom_right = 30;
		const byte code_left_top = 11;
		const byte code_left_bottom = 12;
		const byte code_right_top = 22;
		const byte code_right_bottom = 31;
		const byte code_bottom_left = 32;
		
		// The tens digit comes from x (1 left of the box, 2 within, 3 right) and the units digit
		// from y (0 above, 1 within, 2 below).
		int shadowLocationCode = code_bottom_right;
		
		if (casterRelativeLightPos.x < -casterSize.x + c.center.x)
		{
			shadowLocationCode = code_top_left;
		}
		else if (casterRelativeLightPos.x < casterSize.x + c.center.x)
		{
			shadowLocationCode = code_top_right;
		}
		
		if (casterRelativeLightPos.y < -casterSize.y + c.center.y)
		{
			shadowLocationCode += 2;
		}
		else if (casterRelativeLightPos.y < casterSize.y + c.center.y)
		{
			++shadowLocationCode;
		}
		
		Vector3 vertex0;
		Vector3 vertex1;
		Vector3 vertex2;
		Vector3 vertex3;
		
		// Each case picks the two corners on the silhouette seen from the light: code 10, light
		// left and above, takes top-right and bottom-left. Code 21, light within the box outline,
		// falls to default and gives a zero-area quad.
		switch (shadowLocationCode)
		{
			case code_top_left:
				vertex0 = new Vector2(casterSize.x, casterSize.y);
				vertex3 = new Vector2(-casterSize.x, -casterSize.y);
				break;
			case code_top_right:
				vertex0 = new Vector2(casterSize.x, casterSize.y);
				vertex3 = new Vector2(-casterSize.x, casterSize.y);
				break;
			case code_bottom_right:
				vertex0 = new Vector2(casterSize.x, -casterSize.y);
				vertex3 = new Vector2(-casterSize.x, casterSize.y);
				break;
			case code_left_top:
				vertex0 = new Vector2(-casterSize.x, casterSize.y);
				vertex3 = new Vector2(-casterSize.x, -casterSize.y);
				break;
			case code_right_bottom:
				vertex0 = new Vector2(casterSize.x, -casterSize.y);
				vertex3 = new Vector2(casterSize.x, casterSize.y);
				break;
			case code_left_bottom:
				vertex0 = new Vector2(-casterSize.x, casterSize.y);
				vertex3 = new Vector2(casterSize.x, -casterSize.y);
				break;
			case code_right_top:
				vertex0 = new Vector2(-casterSize.x, -casterSize.y);
				vertex3 = new Vector2(casterSize.x, -casterSize.y);
				break;
			case code_bottom_left:
				vertex0 = new Vector2(-casterSize.x, -casterSize.y);
				vertex3 = new Vector2(casterSize.x, casterSize.y);
				break;
			default:
				vertex0 = Vector3.zero;
				vertex3 = Vector3.zero;
				break;
		}
		
		vertex0 += c.center;
		vertex3 += c.center;
		
		// Pushes each silhouette corner 1000 collider-local units away from the light along the
		// ray through it.
		vertex1 = vertex0 + (vertex0 - casterRelativeLightPos).normalized * 1000;
		vertex2 = vertex3 + (vertex3 - casterRelativeLightPos).normalized * 1000;
		
		Matrix4x4 colliderToLightMatrix = _transform.worldToLocalMatrix * collidersTransform.localToWorldMatrix;
		
		int vertexIndex = index * 4;
		
		// Slots take vertex0, its extrusion, vertex3, then vertex3's extrusion, matching the two
		// triangles built in CreateShadows.
		_shadowVerts[vertexIndex] = colliderToLightMatrix.MultiplyPoint(vertex0);
		_shadowVerts[vertexIndex + 1] = colliderToLightMatrix.MultiplyPoint(vertex1);
		_shadowVerts[vertexIndex + 2] = colliderToLightMatrix.MultiplyPoint(vertex3);
		_shadowVerts[vertexIndex + 3] = colliderToLightMatrix.MultiplyPoint(vertex2);
		
		_shadowVerts[vertexIndex].z = 0;
		_shadowVerts[vertexIndex + 1].z = 0;
		_shadowVerts[vertexIndex + 2].z = 0;
		_shadowVerts[vertexIndex + 3].z = 0;
	}
	
	protected Mesh CreateShadows()
	{
		// 40 quads need 160 vertices and 240 indices; all vertices start at zero, so unused quads
		// are degenerate.
		const int vertCount = shadowCount << 2; // *4
		const int triCount = shadowCount * 6; // *2*3
		
		Vector3[] verts = new Vector3[vertCount];
		
		int[] tris = new int[triCount];
		
		for (int i = 0; i < shadowCount; ++i)
		{
			int vert_i = i << 2; // *4
			int tri_i = i * 6;
			
			tris[tri_i] = vert_i + 0; //0
			tris[tri_i + 1] = vert_i + 1; //1
			tris[tri_i + 2] = vert_i + 2; //2
			
			tris[tri_i + 3] = vert_i + 1; //1
			tris[tri_i + 4] = vert_i + 3; //3
			tris[tri_i + 5] = vert_i + 2; //2
		}
		
		Mesh shadowMesh = new Mesh();
		shadowMesh.vertices = verts;
		shadowMesh.triangles = tris;
		// Mesh.vertices returns a copy, so later edits to this array reach the mesh only when
		// assigned back.
		_shadowVerts = shadowMesh.vertices;
		
		return shadowMesh;
	}
}
