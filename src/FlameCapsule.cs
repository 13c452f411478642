/*
 * Sizes a capsule flame from a radius and height, then starts it as a Flame.
 */
using UnityEngine;

public class FlameCapsule : Flame
{
	protected CapsuleCollider _capsuleCollider;
	
	protected override void Awake()
	{
		base.Awake();
		_capsuleCollider = GetComponent<Collider>() as CapsuleCollider;
	}
	
	public void Create (Transform parent, Vector3 localPos, float radius, float height, float duration, bool matchRotation)
	{
		if (_capsuleCollider != null)
		{
			// Collider values are in radius units because the transform is scaled by radius:
			// radius 0.5, height 2 gives collider height 6, centre y 2.
			float heightCalc = height/radius;
			_capsuleCollider.height = heightCalc + 2f;
			_capsuleCollider.center = new Vector3(0,heightCalc*.5f,0);
		}

		_transform.localScale = new Vector3(radius,radius,radius);
		Create(parent, localPos, duration, matchRotation);
	}
}
