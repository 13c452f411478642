/*
 * Shows and hides a GameObject by driving every TweenVisibleItemBase component on it together, and
 * reports back once all of them finish. Awake gathers and initialises the items and sets the
 * starting state from defaultShown. Start then snaps the items, unless a Show or Hide has already
 * changed things. Show and Hide start every item, and each item's completion calls
 * CountTweenFinished, which deactivates the object when hidden and fires the stored callback after
 * the last one.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu ("Tweening/Tween Visible")]
public class TweenVisible : TweenVisibleBase
{
    public bool ignoreTimescale;
    public bool defaultShown;
    public bool alwaysActive;
    protected TweenVisibleItemBase[] _tweens;
    protected int _callbackCount;
    protected System.Action _callback;

    public override bool visible
    {
        set
        {
            base.visible = value;

            // Setting visible snaps every item at once, with no tween, and then activates or
            // deactivates the object.
            for (int i = 0; i < _tweens.Length; i++)
                _tweens[i].Snap(_visible);

            if (_visible == false && alwaysActive == false)
            {
                gameObject.SetActive(false);
            } else {
                gameObject.SetActive(true);
            }
        }
    }


    protected virtual void Awake()
    {
        _tweens = GetComponents<TweenVisibleItemBase>();

        for (int i = 0; i < _tweens.Length; i++)
            _tweens[i].Initialize();

        _visible = defaultShown;
    }


    protected virtual void Start()
    {
        // Skips the initial snap if a Show or Hide before Start has already changed the state or
        // has items finishing.
        if (_callbackCount > 0)
            return;
        
        if (_visible != defaultShown)
            return;
        
        for (int i = 0; i < _tweens.Length; i++)
            _tweens[i].Snap(_visible);
        
        if (alwaysActive == false && _visible == false)
        {
            // Deactivation waits one frame inside DelayedDeactivate, which checks the state again
            // first.
            StartCoroutine(DelayedDeactivate());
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
        // If already shown, the callback runs at once and no item tweens again.
        if (_visible)
        {
            if (callback != null)
                callback();
            return;
        }

        _visible = true;
        _callbackCount = 0;
        _callback = callback;
        // Activated before the items start so they play on an active object. Hide instead leaves
        // deactivation to CountTweenFinished.
        gameObject.SetActive(true);

        for (int i = 0; i < _tweens.Length; i++)
            _tweens[i].Show(CountTweenFinished, additionalDelay, ignoreTimescale);
    }


    public override void Hide(System.Action callback, float additionalDelay)
    {
        if (_visible == false)
        {
            if (callback != null)
                callback();
            return;
        }

        _visible = false;
        _callbackCount = 0;
        _callback = callback;

        for (int i = 0; i < _tweens.Length; i++)
            _tweens[i].Hide(CountTweenFinished, additionalDelay, ignoreTimescale);
    }


    public override void Reset()
    {
        visible = defaultShown;
    }


    protected void CountTweenFinished()
    {
        _callbackCount++;

        // Each item reports once per Show or Hide, so with three items the third call gets past
        // this check.
        if (_callbackCount < _tweens.Length)
            return;
        
        if (_visible == false && alwaysActive == false)
            gameObject.SetActive(false);
        
        OnTweenFinished();
    }


    protected virtual void OnTweenFinished()
    {
        _callbackCount = 0;
        // The callback is cleared before it runs. A callback that calls Show or Hide can then
        // store its own callback without it being wiped afterwards.
        var tmpCallback = _callback;
        _callback = null;

        if (tmpCallback != null)
            tmpCallback();
    }


    protected System.Collections.IEnumerator DelayedDeactivate()
    {
        yield return 0;

        // Stays active if a Show arrived or items began finishing during the one-frame wait.
        if (_visible || _callbackCount > 0)
            yield break;

        gameObject.SetActive(false);
    }
}
