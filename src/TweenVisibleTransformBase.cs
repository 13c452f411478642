/*
 * Tweens a plain Transform's local position, rotation or scale, as the settings choose. Each Show,
 * Hide or Snap stops the tween this component last started before replacing it. Initialize must
 * run first to cache the transform.
 */
using UnityEngine;
using static GoKitLite;

public abstract class TweenVisibleTransformBase : TweenVisibleItemBase
{
	protected Transform _transform;
	protected TweenReference _tweenReference;

	public override void Initialize()
	{
		_transform = transform;
	}

	protected void DoShow(TweenVisibleTransformSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		// Stopping first keeps the old tween from writing the same property alongside the new one.
		_tweenReference.stop(false);
		_tweenReference = settings.Show(_transform, callback, additionalDelay, ignoreTimescale);
	}

	protected void DoHide(TweenVisibleTransformSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		_tweenReference.stop(false);
		_tweenReference = settings.Hide(_transform, callback, additionalDelay, ignoreTimescale);
	}

	protected void DoSnap(TweenVisibleTransformSettings settings, bool shown)
	{
		_tweenReference.stop(false);
		settings.Snap(_transform, shown);
	}
}
