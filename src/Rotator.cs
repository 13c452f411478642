/*
 * Rotates the object to targetRotation on activation, and activates attached nodes only once the
 * rotation finishes.
 */
using UnityEngine;

public class Rotator : ConstructNode
{
    public Vector3 targetRotation;
    public SerializedGoKitSettings rotateSettings;

    protected bool _animating;

    protected override void OnActivated()
    {
        // Activations that arrive during a rotation are dropped, even though Activate has already
        // counted them as uses.
        if (_animating)
            return;

        _animating = true;
        rotateSettings.LocalRotationTo(transform, targetRotation, OnFinishMove);
    }

    protected void OnFinishMove()
    {
        _animating = false;
        base.OnActivated();
    }
}
