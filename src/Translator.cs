/*
 * Moves the object by movePoint on activation, and activates attached nodes once the move
 * finishes.
 */
using UnityEngine;

public class Translator : ConstructNode
{
    public Vector3 movePoint;
    public SerializedGoKitSettings moveSettings;

    protected bool _animating;

    protected override void OnActivated()
    {
        if (_animating)
            return;

        _animating = true;
        Transform t = transform;  
        // The target is relative: starting from (0,0,0) with movePoint (0,2,0), successive
        // activations reach (0,2,0) and then (0,4,0).
        moveSettings.LocalPositionTo(t, t.localPosition + movePoint, OnFinishMove);
    }

    protected void OnFinishMove()
    {
        _animating = false;
        base.OnActivated();
    }
}
