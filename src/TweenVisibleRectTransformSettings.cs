/*
 * Pairs a shown and a hidden rect layout with separate tween parameters for each direction. Show
 * and Hide both route through Tween, which asks the chosen parameters to move the rect to the
 * matching layout, while Snap applies a layout at once.
 */
using UnityEngine;
using static GoKitLite;

[System.Serializable]
public class TweenVisibleRectTransformSettings
{
	/// <summary>
	/// These are the target layouts, whereas showSettings and hideSettings below hold the tween
	/// parameters, not positions.
	/// </summary>
	public GoKitLiteRectSettings shownSettings;
	public GoKitLiteRectSettings hiddenSettings;

	public SerializedGoKitSettings showSettings;
	public SerializedGoKitSettings hideSettings;

	public TweenReference Show(RectTransform transform, System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false)
	{
		return Tween(transform, shownSettings, showSettings, callback, additionalDelay, ignoreTimescale);
	}

	public TweenReference Hide(RectTransform transform, System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false)
	{
		return Tween(transform, hiddenSettings, hideSettings, callback, additionalDelay, ignoreTimescale);
	}

	public void Snap(RectTransform transform, bool shown)
	{
		if(shown)
			shownSettings.SnapTransform(transform);
		else
			hiddenSettings.SnapTransform(transform);
	}

	/// <summary>
	/// The layout and the parameters are chosen independently, so Show pairs shownSettings with
	/// showSettings.
	/// </summary>
	protected TweenReference Tween(RectTransform transform, GoKitLiteRectSettings settings, SerializedGoKitSettings tweenSettings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		return tweenSettings.RectTweenTo(transform, settings, callback, additionalDelay, ignoreTimescale);
	}
}
