/*
 * Holds one shown and one hidden Vector3 for the property picked by type, plus tween parameters
 * for each direction. Show and Hide pass the matching vector to Tween, which dispatches on type to
 * a position, rotation or scale tween. Snap writes the vector directly through SnapValue.
 */
using UnityEngine;
using static GoKitLite;

[System.Serializable]
public class TweenVisibleTransformSettings
{
	public TransformTweenType type;

	/// <summary>
	/// Depending on type, SnapValue reads these as local position, local Euler angles in degrees,
	/// or local scale. For example, a hiddenValue of (0,0,0) with SCALE shrinks the object to
	/// nothing.
	/// </summary>
	public Vector3 shownValue;
	public Vector3 hiddenValue;

	public SerializedGoKitSettings showSettings;
	public SerializedGoKitSettings hideSettings;

	public TweenReference Show(Transform transform, System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false)
	{
		return Tween(transform, shownValue, showSettings, callback, additionalDelay, ignoreTimescale);
	}

	public TweenReference Hide(Transform transform, System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false)
	{
		return Tween(transform, hiddenValue, hideSettings, callback, additionalDelay, ignoreTimescale);
	}

	public void Snap(Transform transform, bool shown)
	{
		SnapValue(transform, shown ? shownValue : hiddenValue);
	}

	protected TweenReference Tween(Transform transform, Vector3 val, SerializedGoKitSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		switch(type)
		{
			case TransformTweenType.POSITION:
				return settings.LocalPositionTo(transform, val, callback, additionalDelay, ignoreTimescale);
			case TransformTweenType.ROTATION:
				return settings.LocalRotationTo(transform, val, callback, additionalDelay, ignoreTimescale);
			// Any type other than POSITION or ROTATION tweens scale here, whereas SnapValue
			// ignores unlisted values and leaves the transform as it is.
			default: // TransformTweenType.SCALE
				return settings.ScaleTo(transform, val, callback, additionalDelay, ignoreTimescale);
		}
	}

	protected void SnapValue(Transform transform, Vector3 val)
	{
		switch(type)
		{
			case TransformTweenType.POSITION:
				transform.localPosition = val;
				break;
			case TransformTweenType.ROTATION:
				// Euler angles are applied as given, so a value like (0,0,360) snaps to the same
				// orientation as (0,0,0).
				transform.localEulerAngles = val;
				break;
			case TransformTweenType.SCALE:
				transform.localScale = val;
				break;
		}
	}
}
