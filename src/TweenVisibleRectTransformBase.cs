/*
 * Tweens a RectTransform between shown and hidden layouts held by the settings. Each Show, Hide or
 * Snap first stops the tween this component last started, then starts a new one or snaps through
 * the settings.
 */
using UnityEngine;
using static GoKitLite;

public abstract class TweenVisibleRectTransformBase : TweenVisibleItemBase
{
	protected RectTransform _transform;
	protected TweenReference _tweenReference;

	public override void Initialize()
	{
		// The as cast yields null when the object has no RectTransform, and later calls pass that
		// null on to the settings.
		_transform = transform as RectTransform;
	}

	protected void DoShow(TweenVisibleRectTransformSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		_tweenReference.stop(false);
		_tweenReference = settings.Show(_transform, callback, additionalDelay, ignoreTimescale);
	}

	protected void DoHide(TweenVisibleRectTransformSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		_tweenReference.stop(false);
		_tweenReference = settings.Hide(_transform, callback, additionalDelay, ignoreTimescale);
	}

	protected void DoSnap(TweenVisibleRectTransformSettings settings, bool shown)
	{
		_tweenReference.stop(false);
		settings.Snap(_transform, shown);
	}
}
