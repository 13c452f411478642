/*
 * Keeps an IK goal locked to an anchor transform and reports a weapon pose relative to an animated
 * joint. Initialize captures position and rotation offsets while the parent is briefly set to
 * identity rotation, then restores it. CaptureIKOffset must run before UpdateIK, which aims the
 * goal at the anchor's pose times that captured offset.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponAnchor
{
	public AvatarIKGoal goal;
	
	public float weightValue;
	public Transform joint;		// the animated joint the ik target will be constrained to
	public Transform anchor;		// the standard pivot test the ik target will be constrained to
	
	protected Vector3 _localAnchorPosition;
	protected Quaternion _localAnchorRotation;
	protected Quaternion _ikRotationOffset;

	public Vector3 weaponPosition
	{
		get
		{
			return joint.TransformPoint(_localAnchorPosition);
		}
	}
	
	public Quaternion weaponRotation
	{
		get
		{
			return joint.rotation * _localAnchorRotation;
		}
	}

	public void Initialize(Animator animator, Transform parent)
	{
		Quaternion q = parent.rotation;
		parent.rotation = Quaternion.identity;
		
		_localAnchorPosition = anchor.InverseTransformPoint(parent.position);
		_localAnchorRotation = Quaternion.Inverse(anchor.rotation);
		
		animator.SetIKRotationWeight(goal, 1);
		animator.SetIKRotation(goal, Quaternion.identity);
		
		parent.rotation = q;
	}

	public void CaptureIKOffset()
	{
		_ikRotationOffset = Quaternion.Inverse(joint.rotation);
	}
	
	public void UpdateIK(Animator animator, float ikWeight)
	{
		// Does nothing while the animator is disabled.
		if (!animator.enabled)
			return;

		animator.SetIKPositionWeight(goal, ikWeight);
		animator.SetIKRotationWeight(goal, ikWeight);
		animator.SetIKPosition(goal, anchor.position);
		animator.SetIKRotation(goal, anchor.rotation * _ikRotationOffset);
	}
}
