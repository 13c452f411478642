/*
 * Lets an activation through only once this node has been reached activateCount times, and returns
 * without doing anything on every earlier call.
 */
using UnityEngine;

public class BulletCounterNode : BulletNode
{
    public int activateCount;

    protected int _activations;

    protected override void OnActivated(Bullet b, Vector3 force)
    {
        _activations++;
        // With activateCount 3, the first two calls return and the third and later calls pass on;
        // an activateCount of 0 or 1 passes every call.
        if (_activations < activateCount)
        {
            return;
        }
        base.OnActivated(b, force);
    }

    protected override void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        _activations++;
        if (_activations < activateCount)
        {
            return;
        }
        base.OnActivated(b, force, h);
    }
}
