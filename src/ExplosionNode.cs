/*
 * On activation, creates an explosion at this object's position with its radius, force, collider
 * and sound, then activates attached nodes.
 */
using UnityEngine;

public class ExplosionNode : ConstructNode
{
    public float radius = 6.0f;
    public float force = 100.0f;
    public string sound;

    protected override void OnActivated()
    {
        Explosion.CreateExplosion(transform.position, radius, force, GetComponent<Collider>(), sound);
        base.OnActivated();
    }
}
