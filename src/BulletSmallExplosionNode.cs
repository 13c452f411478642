/*
 * Plays the small explosion effect at the node's position on each activation, then passes the
 * activation on.
 */
using UnityEngine;

public class BulletSmallExplosionNode : BulletNode
{
    protected override void OnActivated(Bullet b, Vector3 f)
    {
        Explosion.CreateExplosionEffectSmall(transform.position);

        //Default behaviour
        base.OnActivated(b, f);
    }

    protected override void OnActivated(Bullet b, Vector3 f, RaycastHit h)
    {
        Explosion.CreateExplosionEffectSmall(transform.position);

        //Default behaviour
        base.OnActivated(b, f, h);
    }
}
