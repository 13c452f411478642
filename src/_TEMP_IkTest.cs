/*
 * Drives both hands of a humanoid Animator toward target transforms, using weights set in the
 * inspector. Unity calls OnAnimatorIK for each layer that has the IK pass enabled. The weights and
 * goals set there apply to that frame's IK solve. Both targets must be assigned, because their
 * positions and rotations are read every call.
 */
using UnityEngine;

public class _TEMP_IkTest : MonoBehaviour
{
	public Transform rightArmTarget;
	public Transform leftArmTarget;
	
	/// <summary>
	/// Each weight ranges from 0, where the animation is kept, to 1, where the hand reaches the
	/// target; position and rotation are weighted separately.
	/// </summary>
	public float rightHandPositionWeight = 1.0f;
	public float rightHandRotationWeight = 1.0f;
	
	public float leftHandPositionWeight = 1.0f;
	public float leftHandRotationWeight = 1.0f;
	
	protected Animator _animator;
	
	private void Start()
	{
		_animator = GetComponent<Animator>();
	}
	
	private void OnAnimatorIK( int layer )
	{
		_animator.SetIKPositionWeight( AvatarIKGoal.RightHand, rightHandPositionWeight );
		_animator.SetIKRotationWeight( AvatarIKGoal.RightHand, rightHandRotationWeight );
		_animator.SetIKPosition( AvatarIKGoal.RightHand, rightArmTarget.position );
		_animator.SetIKRotation( AvatarIKGoal.RightHand, rightArmTarget.rotation );
		
		_animator.SetIKPositionWeight( AvatarIKGoal.LeftHand, leftHandPositionWeight );
		_animator.SetIKRotationWeight( AvatarIKGoal.LeftHand, leftHandRotationWeight );
		_animator.SetIKPosition( AvatarIKGoal.LeftHand, leftArmTarget.position );
		_animator.SetIKRotation( AvatarIKGoal.LeftHand, leftArmTarget.rotation );
	}
}
