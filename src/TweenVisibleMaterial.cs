/*
 * Material tween component that keeps its settings inline on the component and forwards every call
 * to the shared material logic in the base class. Initialize must run before Show, Hide or Snap.
 */
using UnityEngine;

[AddComponentMenu("Tweening/Tween Visible Material", 1)]
public class TweenVisibleMaterial : TweenVisibleMaterialBase
{
	public TweenVisibleMaterialSettings settings;

	public override void Initialize()
	{
		DoInitialize(settings);
	}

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
