/*
 * Defines the show and hide contract shared by the tween components, along with the shared
 * _visible flag. TweenVisible and TweenVisibleContainer override the visible setter to call this
 * one first and then apply the new state to what they control.
 */
using UnityEngine;

public abstract class TweenVisibleBase : MonoBehaviour
{
    protected bool _visible;

    public abstract void Show();

    public abstract void Hide();

    public abstract void Show(System.Action callback);

    public abstract void Hide(System.Action callback);

    public abstract void Show(System.Action callback, float additionalDelay);

    public abstract void Hide(System.Action callback, float additionalDelay);

    public abstract void Reset();


    public virtual bool visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
        }
    }
}
