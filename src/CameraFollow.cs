/*
 * Keeps the camera's x at the offset from the target's x that SetTarget captured, leaving y and z
 * unchanged; SetTarget must precede LateUpdate.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	protected Transform _transform;
	protected Transform _target;
	protected float _xOffset;
	
	void Awake () {
		_transform = transform;	
	}
	
	void LateUpdate () {
		Vector3 v = _transform.position;
		v.x = _target.position.x + _xOffset;
		_transform.position = v;
	}
	
	public void SetTarget(Transform t) {
		_target = t;
		_xOffset = _transform.position.x - _target.position.x;
	}
}
