/*
 * Common contract for show/hide tween components: Initialize caches state, Show and Hide animate
 * with a completion callback, and Snap jumps.
 */
using UnityEngine;

public abstract class TweenVisibleItemBase : MonoBehaviour
{
    abstract public void Initialize();
    abstract public void Show(System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false);
    abstract public void Hide(System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false);
    abstract public void Snap(bool shown);
}
