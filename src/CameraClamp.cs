using UnityEngine;

/// <summary>
/// Keeps the combined offset of the camera effects on this object within maxOffset of the
/// camera's rest position, so a strong shake never shows past the level's edges.
/// </summary>
public class CameraClamp : MonoBehaviour
{
	public float maxOffset = 2f;

	protected Transform _transform;
	protected CameraSpring _spring;
	protected CameraShake _shake;
	protected CameraBreathe _breathe;
	protected Vector3 _applied;

	void Start()
	{
		_transform = transform;
		_spring = GetComponent<CameraSpring>();
		_shake = GetComponent<CameraShake>();
		_breathe = GetComponent<CameraBreathe>();
	}

	void LateUpdate()
	{
		Vector3 total = Vector3.zero;
		if (_spring != null)
			total += _spring.offset;
		if (_shake != null)
			total += _shake.offset;
		if (_breathe != null)
			total += _breathe.offset;

		// The correction is applied as a change too, so the effects' own bookkeeping stays right.
		Vector3 correction = Vector3.zero;
		if (total.sqrMagnitude > maxOffset * maxOffset)
			correction = total.normalized * maxOffset - total;
		_transform.localPosition += correction - _applied;
		_applied = correction;
	}
}
