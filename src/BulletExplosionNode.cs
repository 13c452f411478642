/*
 * Creates an explosion at the node's own position with the configured radius and force on each
 * activation, then passes the activation on.
 */
using UnityEngine;

public class BulletExplosionNode : BulletNode
{
    public float radius = 6.0f;
    public float force = 100.0f;

    /// <summary>
    /// The incoming force is named f because force refers to the explosion-strength field.
    /// </summary>
    protected override void OnActivated(Bullet b, Vector3 f)
    {
        Explosion.CreateExplosion(transform.position, radius, force);

        //Default behaviour
        base.OnActivated(b, f);
    }

    protected override void OnActivated(Bullet b, Vector3 f, RaycastHit h)
    {
        Explosion.CreateExplosion(transform.position, radius, force);

        //Default behaviour
        base.OnActivated(b, f, h);
    }
}
