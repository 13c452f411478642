/*
 * Lets an armor piece fly off as a physics body and later glide back into place. Awake records its
 * parent and local pose. Detach unparents it and applies an impulse. Rewind tweens it back to that
 * pose over 1.5 seconds, and OnRewind reparents it and restores the exact values.
 */
using UnityEngine;

public class ArmorPiece : MonoBehaviour {

	protected Transform _transform;
	protected Rigidbody _rigidbody;

	protected Transform _defaultParent;
	protected Vector3 _defaultPosition;
	protected Vector3 _defaultRotation;

	private void Awake() {
		_transform = transform;
		_rigidbody = GetComponent<Rigidbody>();
		_defaultParent = _transform.parent;
		_defaultPosition = _transform.localPosition;
		_defaultRotation = _transform.localEulerAngles;
	}

	public void Detach(Vector3 force) {
		// A non-kinematic body counts as already detached, so repeated calls add no force.
		if(!_rigidbody.isKinematic) {
			return;
		}
		
		_transform.parent = null;
		_rigidbody.isKinematic = false;
		_rigidbody.AddForce(force, ForceMode.Impulse);
	}

	public void Rewind() {
		_rigidbody.isKinematic = true;
		// Collisions stay off during the tween and are turned back on in OnRewind.
		_rigidbody.detectCollisions = false;
		GoKitLite.instance.positionTo(_transform, 1.5f, _defaultParent.TransformPoint(_defaultPosition), 0f, GoKitLiteEasing.Quadratic.EaseIn)
			.setCompletionHandler(OnRewind);
		GoKitLite.instance.rotationTo(_transform, 1.5f, (_defaultParent.rotation * Quaternion.Euler(_defaultRotation)).eulerAngles, 0f, GoKitLiteEasing.Quadratic.EaseIn);

	}

	protected void OnRewind() {
		_transform.parent = _defaultParent;
		_transform.localPosition = _defaultPosition;
		_transform.localEulerAngles = _defaultRotation;
		_rigidbody.detectCollisions = true;
	}
}
