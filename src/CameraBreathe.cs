using UnityEngine;

/// <summary>
/// A slow sway of the camera, scaled by multiplier, which LevelManager raises while the camera pans
/// between areas.
/// </summary>
public class CameraBreathe : MonoBehaviour
{
	public static float multiplier = 1f;

	public Vector2 amplitude = new Vector2(0.15f, 0.25f);
	public Vector2 speed = new Vector2(1.3f, 2.1f);

	public Vector3 offset { get; protected set; }

	protected Transform _transform;
	protected Vector3 _applied;

	void Awake()
	{
		_transform = transform;
	}

	void LateUpdate()
	{
		float t = Time.time;
		offset = new Vector3(Mathf.Sin(t * speed.x) * amplitude.x, Mathf.Sin(t * speed.y) * amplitude.y, 0f) * multiplier;

		_transform.localPosition += offset - _applied;
		_applied = offset;
	}
}
