/*
 * Rotates its transform about the Z axis to match one of four angled grid orientations, set either
 * through the direction property or from AngledColliderData, which also places and scales it.
 */
using UnityEngine;

public class AngledCollider : MonoBehaviour {

	[HideInInspector]
	[SerializeField]
	protected GridSpaceOrientation _direction;
	public GridSpaceOrientation direction {
		get { return _direction; }
		set 
		{
			_direction = value;
			// Any other orientation value is stored but leaves the current rotation unchanged.
			switch ( _direction )
			{
				case GridSpaceOrientation.Upper_Left_Angled:
					transform.localRotation = Quaternion.identity;
					break;
				case GridSpaceOrientation.Upper_Right_Angled:
					transform.localRotation = Quaternion.AngleAxis(-90f, Vector3.forward);					
					break;
				case GridSpaceOrientation.Bottom_Left_Angled:
					transform.localRotation = Quaternion.AngleAxis(-270f, Vector3.forward);					
					break;
				case GridSpaceOrientation.Bottom_Right_Angled:
					transform.localRotation = Quaternion.AngleAxis(-180f, Vector3.forward);					
					break;					
			}
		}
	}

	public void SetData( AngledColliderData data )
	{
		transform.position = data.position;
		transform.localScale = data.scale;
		// Assigning through the property rather than the field is what applies the rotation.
		direction = data.direction;
	}
}
