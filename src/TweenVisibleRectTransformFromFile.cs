/*
 * Rect transform tween component that reads its settings from an assigned asset on every Show,
 * Hide and Snap, so edits to the asset apply on the next call. The asset must be assigned.
 */
using UnityEngine;

[AddComponentMenu("Tweening/Tween Visible Rect Transform File", 1)]
public class TweenVisibleRectTransformFromFile : TweenVisibleRectTransformBase
{
	public TweenVisibleRectTransformFile settingsFile;

	public override void Show(System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		DoShow(settingsFile.settings, callback, additionalDelay, ignoreTimescale);
	}

	public override void Hide(System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		DoHide(settingsFile.settings, callback, additionalDelay, ignoreTimescale);
	}

	public override void Snap(bool shown)
    {
        DoSnap(settingsFile.settings, shown);
    }
}
