/*
 * When PathIntersect or a hit activation reaches a collider that carries a ZombieCollision, the
 * node either tells the manager to target that zombie or kills it. Before killing, it can set the
 * zombie on fire at the bullet's position. Colliders without a ZombieCollision are ignored, but
 * the activation is still passed on.
 */
using UnityEngine;

public class BulletZombieKillNode : BulletNode
{
    public bool lightZombieOnFire = false;

    public override void PathIntersect(UIPointManager manager, RaycastHit h)
    {
        base.PathIntersect(manager, h);

        ZombieCollision zc = h.collider.GetComponent<ZombieCollision>();
        if (zc)
        {
            manager.TargetZombie(zc.zombie);
        }
    }

    protected override void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        ZombieCollision zc = h.collider.GetComponent<ZombieCollision>();
        if (zc)
        {
            if (lightZombieOnFire)
            {
                zc.Flame(b.transform.position);
            }
            zc.Kill(b.transform.position, force);
        }

        base.OnActivated(b, force, h);
    }
}
