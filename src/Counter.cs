using UnityEngine;

/// <summary>
/// Counts a shown number toward its target: each frame by the share deltaTime / duration of the
/// gap, never by less than a minimum step.
/// </summary>
public class Counter
{
	public float count;
	public int target;

	protected float _duration;
	protected float _minStep;

	public Counter(float duration, float minStep)
	{
		_duration = duration;
		_minStep = minStep;
	}

	/// <summary>
	/// Returns true when the count changed.
	/// </summary>
	public bool Update()
	{
		if (count == target)
		{
			return false;
		}
		float step = Mathf.Max(Mathf.Abs(target - count) * Time.deltaTime / _duration, _minStep);
		count = Mathf.MoveTowards(count, target, step);
		return true;
	}
}
