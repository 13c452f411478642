using UnityEngine;

/// <summary>
/// Kicks the camera with an impulse and springs it back to rest; AddForce goes to the camera that
/// carries this component.
/// </summary>
public class CameraSpring : MonoBehaviour
{
	public float strength = 0.25f;
	public float stiffness = 150f;
	public float damping = 14f;

	public Vector3 offset { get; protected set; }

	protected static CameraSpring _instance;

	protected Transform _transform;
	protected Vector3 _velocity;
	protected Vector3 _applied;

	public static void AddForce(Vector3 force)
	{
		if (_instance == null)
			return;

		_instance._velocity += force * _instance.strength;
	}

	void Awake()
	{
		_instance = this;
		_transform = transform;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	void LateUpdate()
	{
		// Damped spring towards zero offset.
		float dt = Time.deltaTime;
		_velocity += (offset * -stiffness - _velocity * damping) * dt;
		offset += _velocity * dt;

		// Only the change is applied, so other effects and camera moves add up.
		_transform.localPosition += offset - _applied;
		_applied = offset;
	}
}
