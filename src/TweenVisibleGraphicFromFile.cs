/*
 * Works like TweenVisibleGraphic but takes its settings from a shared asset.
 */
using UnityEngine;

[AddComponentMenu ("Tweening/Tween Visible Graphic File", 1)]
public class TweenVisibleGraphicFromFile : TweenVisibleGraphicBase
{
    public TweenVisibleGraphicFile settingsFile;


    public override void Show (System.Action callback, float additionalDelay, bool ignoreTimescale)
    {
        // settingsFile.settings is read on each call, so edits to the asset apply to the next
        // Show, Hide or Snap. settingsFile must be assigned.
        DoShow(settingsFile.settings, callback, additionalDelay, ignoreTimescale);
    }


    public override void Hide (System.Action callback, float additionalDelay, bool ignoreTimescale)
    {
        DoHide(settingsFile.settings, callback, additionalDelay, ignoreTimescale);
    }


    public override void Snap (bool shown)
    {
        DoSnap(settingsFile.settings, shown);
    }
}
