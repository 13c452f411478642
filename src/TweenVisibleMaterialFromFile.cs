/*
 * Material tween component that reads its settings from an assigned asset on every call instead of
 * inline fields. The property name, though, is copied only at Initialize. settingsFile must be
 * assigned before Initialize runs.
 */
using UnityEngine;

[AddComponentMenu("Tweening/Tween Visible Material File", 1)]
public class TweenVisibleMaterialFromFile : TweenVisibleMaterialBase
{
	public TweenVisibleMaterialFile settingsFile;

	public override void Initialize()
	{
		DoInitialize(settingsFile.settings);
	}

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
