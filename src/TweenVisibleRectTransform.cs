/*
 * Rect transform tween component with inline settings that forwards Show, Hide and Snap to the
 * base class. It relies on the base Initialize, which must run first.
 */
using UnityEngine;

[AddComponentMenu("Tweening/Tween Visible Rect Transform", 1)]
public class TweenVisibleRectTransform : TweenVisibleRectTransformBase
{
	public TweenVisibleRectTransformSettings settings;

	public override void Show(System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		DoShow(settings, callback, additionalDelay, ignoreTimescale);
	}

	public override void Hide(System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		DoHide(settings, callback, additionalDelay, ignoreTimescale);
	}

	public override void Snap(bool shown)
    {
        DoSnap(settings, shown);
    }
}
