/*
 * Fades a UI Graphic's color between a shown and a hidden color. DoShow and DoHide take the
 * Graphic's current color as the start and pass DoColorChange to the settings' tween as its
 * per-step callback. Each method keeps the returned reference so the next call can stop that tween
 * before starting another. Initialize must run first to cache the transform and Graphic that every
 * other method uses.
 */
using UnityEngine;
using static GoKitLite;
using UnityEngine.UI;

public abstract class TweenVisibleGraphicBase : TweenVisibleItemBase
{
	protected Transform _transform;
	protected Graphic _graphic;
	protected TweenReference _tweenReference;

	protected Color _startColor;
	protected Color _endColor;

	public override void Initialize()
	{
		_transform = transform;
		_graphic = GetComponent<Graphic>();
	}

	protected void DoShow(TweenVisibleGraphicSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		_tweenReference.stop(false);

		// Starting from the live color lets an interrupted fade carry on from its current tint
		// instead of jumping.
		_startColor = _graphic.color;
		_endColor = settings.shownColor;
		
		_tweenReference = settings.Show(_transform, DoColorChange, callback, additionalDelay, ignoreTimescale);
	}

	protected void DoHide(TweenVisibleGraphicSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		_tweenReference.stop(false);

		_startColor = _graphic.color;
		_endColor = settings.hiddenColor;

		_tweenReference = settings.Hide(_transform, DoColorChange, callback, additionalDelay, ignoreTimescale);
	}

	protected void DoSnap(TweenVisibleGraphicSettings settings, bool shown)
	{
		_tweenReference.stop(false);

		_graphic.color = shown ? settings.shownColor : settings.hiddenColor;
	}

	protected void DoColorChange(Transform tran, float t)
	{
		// Color.Lerp clamps t, so with a start of (0,0,0,0), an end of (1,1,1,1) and t=0.25, the
		// color is (0.25,0.25,0.25,0.25).
		_graphic.color = Color.Lerp(_startColor, _endColor, t);
	}
}
