/*
 * Creates a capsule flame from the node's transform with the configured radius and duration on
 * each activation, then passes the activation on.
 */
using UnityEngine;

public class BulletFlameNode : BulletNode
{
    public float radius = 1.0f;
    public float duration = -1.0f;

    protected override void OnActivated(Bullet b, Vector3 force)
    {
        Flame.CreateCapsuleFlame(transform, Vector3.zero, radius, 0.0f, duration);

        base.OnActivated(b, force);
    }

    protected override void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        Flame.CreateCapsuleFlame(transform, Vector3.zero, radius, 0.0f, duration);

        base.OnActivated(b, force, h);
    }
}
