/*
 * Groups other TweenVisibleBase components and shows them in a staggered sequence, hiding them in
 * reverse. Each DelayedTween pairs a child with the delay added before the next child. Completions
 * come back through CountTweenFinished, and the stored callback fires after every child has
 * reported.
 */
using UnityEngine;

[System.Serializable]
public class DelayedTween
{
    public TweenVisibleBase tween;
    public float nextTweenDelay;
}

[AddComponentMenu ("Tweening/Tween Visible Container")]
public class TweenVisibleContainer : TweenVisibleBase
{
    public DelayedTween[] tweens;

    protected int _callbackCount;
    protected System.Action _callback;

    public override bool visible
    {
        set
        {
            base.visible = value;
            for (int i = 0; i < tweens.Length; i++)
                tweens[i].tween.visible = _visible;
        }
    }


    public override void Show()
    {
        Show(null, 0f);
    }


    public override void Hide()
    {
        Hide(null, 0f);
    }


    public override void Show(System.Action callback)
    {
        Show(callback, 0f);
    }


    public override void Hide(System.Action callback)
    {
        Hide(callback, 0f);
    }


    public override void Show(System.Action callback, float additionalDelay)
    {
        // There is no early return when already shown. A TweenVisible child that is already shown
        // calls back at once, so the count still completes.
        _visible = true;
        _callbackCount = 0;
        _callback = callback;

        float totalCurrentDelay = 0f;

        for (int i = 0; i < tweens.Length; i++)
        {
            // Child i starts after additionalDelay plus the nextTweenDelay of every earlier entry;
            // delays 0.2, 0.3 and 0.1 start the children at 0, 0.2 and 0.5.
            tweens[i].tween.Show(CountTweenFinished, additionalDelay + totalCurrentDelay);
            totalCurrentDelay += tweens[i].nextTweenDelay;
        }

        // With no entries nothing reports back, so the container is finished at once.
        if (tweens.Length == 0)
            OnTweenFinished();
    }


    public override void Hide(System.Action callback, float additionalDelay)
    {
        _visible = false;
        _callbackCount = 0;
        _callback = callback;

        float totalCurrentDelay = 0f;

        // Runs in reverse order and adds each child's own delay before it starts; delays 0.2, 0.3
        // and 0.1 hide the children, last to first, at 0.1, 0.4 and 0.6.
        for (int i = (tweens.Length - 1); i >= 0; i--)
        {
            totalCurrentDelay += tweens[i].nextTweenDelay;
            tweens[i].tween.Hide(CountTweenFinished, additionalDelay + totalCurrentDelay);
        }

        if (tweens.Length == 0)
            OnTweenFinished();
    }


    public override void Reset()
    {
        // Only the children are reset; this container's own _visible is left unchanged.
        for (int i = 0; i < tweens.Length; i++)
            tweens[i].tween.Reset();
    }


    protected void CountTweenFinished()
    {
        _callbackCount++;

        if (_callbackCount < tweens.Length)
            return;

        OnTweenFinished();
    }


    protected virtual void OnTweenFinished()
    {
        _callbackCount = 0;
        var tmpCallback = _callback;
        _callback = null;

        if (tmpCallback != null)
            tmpCallback();
    }
}
