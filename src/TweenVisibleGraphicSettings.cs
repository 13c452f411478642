/*
 * Holds the colours for a graphic's shown and hidden states and the tween settings used to move
 * between them. Show and Hide pass the transform, per-step action, callback, delay and
 * ignoreTimescale flag unchanged to CustomAction on the matching settings and return its
 * TweenReference. The delay defaults to 0 and ignoreTimescale to false.
 */
using UnityEngine;

[System.Serializable]
public class TweenVisibleGraphicSettings
{
    public Color shownColor;
    public Color hiddenColor;
    public SerializedGoKitSettings showSettings;
    public SerializedGoKitSettings hideSettings;


    public GoKitLite.TweenReference Show (Transform transform, System.Action<Transform, float> action, System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false)
    {
        return showSettings.CustomAction(transform, action, callback, additionalDelay, ignoreTimescale);
    }


    public GoKitLite.TweenReference Hide (Transform transform, System.Action<Transform, float> action, System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false)
    {
        return hideSettings.CustomAction(transform, action, callback, additionalDelay, ignoreTimescale);
    }
}
