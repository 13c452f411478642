/*
 * Only hit activations report the struck collider to Flame; plain activations just pass through.
 */
using UnityEngine;

public class BulletFireNode : BulletNode
{
    protected override void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        Flame.OnFlameCollision(b.transform.position, h.collider);

        base.OnActivated(b, force, h);
    }
}
