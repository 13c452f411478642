/*
 * Pooled particle effect. Each reuse activates the object, plays its ParticleSystem and frees the
 * object after the system's duration. Freeing stops the system and unparents the object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class RecycleableParticle : RecycleableObject
{
    protected ParticleSystem _particleSystem;

    #region Monobehaviour Methods

    public override void OnAdd(ObjectRecycler r, RecycleableObject prefab, System.Collections.Generic.LinkedListNode<RecycleableObject> node)
    {
        base.OnAdd(r, prefab, node);

        _particleSystem = GetComponent<ParticleSystem>();

        if (!_particleSystem)
        {
            Debug.LogWarning("No particle system attached to recycleable particle");
        }
    }

    public override void OnRecycled()
    {
        base.OnRecycled();

        _particleSystem.Play();

        StartCoroutine(Deactivate());
    }

    public override void OnFree()
    {
        base.OnFree();

        _particleSystem.Stop();

        transform.parent = null;
    }

    #endregion

    #region Methods

    private System.Collections.IEnumerator Deactivate()
    {
        // Only the configured duration is waited; particle lifetimes that run past it are not
        // counted.
        yield return new WaitForSeconds(_particleSystem.duration);
        Free();
    }

    #endregion
}
