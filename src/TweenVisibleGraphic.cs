/*
 * Tweens a graphic between shown and hidden states using settings stored on this component. Every
 * Show, Hide and Snap call goes to the matching Do method of the base class with those settings.
 */
using UnityEngine;

[AddComponentMenu ("Tweening/Tween Visible Graphic", 1)]
public class TweenVisibleGraphic : TweenVisibleGraphicBase
{
    public TweenVisibleGraphicSettings settings;


    public override void Show (System.Action callback, float additionalDelay, bool ignoreTimescale)
    {
        DoShow(settings, callback, additionalDelay, ignoreTimescale);
    }


    public override void Hide (System.Action callback, float additionalDelay, bool ignoreTimescale)
    {
        DoHide(settings, callback, additionalDelay, ignoreTimescale);
    }


    public override void Snap (bool shown)
    {
        DoSnap(settings, shown);
    }
}
