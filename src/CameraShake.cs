using UnityEngine;

/// <summary>
/// Shakes the camera by a random offset within range that dies down over the duration. A new shake
/// keeps whichever range and end time is larger.
/// </summary>
public class CameraShake : MonoBehaviour
{
	public Vector3 offset { get; protected set; }

	protected static CameraShake _instance;

	protected Transform _transform;
	protected Vector2 _range;
	protected float _duration;
	protected float _remaining;
	protected bool _realTime;
	protected Vector3 _applied;

	/// <summary>
	/// realTime runs the shake on unscaled time, so it also plays while the game is paused.
	/// </summary>
	public static void Shake(Vector2 range, float duration, bool realTime = false)
	{
		if (_instance == null)
			return;

		_instance.DoShake(range, duration, realTime);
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
		if (_remaining > 0f)
		{
			_remaining -= _realTime ? Time.unscaledDeltaTime : Time.deltaTime;
			float strength = Mathf.Clamp(_remaining / _duration, 0f, 1f);
			offset = new Vector3(Random.Range(-_range.x, _range.x), Random.Range(-_range.y, _range.y), 0f) * strength;
		}
		else
		{
			offset = Vector3.zero;
		}

		_transform.localPosition += offset - _applied;
		_applied = offset;
	}

	protected void DoShake(Vector2 range, float duration, bool realTime)
	{
		if (duration <= 0f)
			return;

		// The running shake's range is taken at its current strength.
		float strength = _remaining > 0f ? _remaining / _duration : 0f;
		_range = new Vector2(Mathf.Max(_range.x * strength, range.x), Mathf.Max(_range.y * strength, range.y));
		_remaining = Mathf.Max(_remaining, duration);
		_duration = _remaining;
		_realTime = realTime;
	}
}
