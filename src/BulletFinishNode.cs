/*
 * Passes the activation to the attached nodes first, then calls Finish on the bullet.
 */
using UnityEngine;

public class BulletFinishNode : BulletNode
{
    protected override void OnActivated(Bullet b, Vector3 force)
    {
        base.OnActivated(b, force);
        b.Finish();
    }

    protected override void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        base.OnActivated(b, force, h);
        b.Finish();
    }
}
