/*
 * Places and scales a collider from BlockColliderData and draws it in the editor as a unit cube in
 * its local space.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BlockCollider : MonoBehaviour
{
	public void SetData(BlockColliderData data)
	{
		transform.position = data.position;
		transform.localScale = data.scale;
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawCube(Vector3.zero, Vector3.one);
	}
}
