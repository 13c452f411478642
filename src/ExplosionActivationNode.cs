/*
 * Responds to an explosion. Activate takes the blast position, radius and force and applies the
 * base enabled and use-count checks. It then pushes this object's Rigidbody and activates attached
 * nodes.
 */
using UnityEngine;
using System.Collections;

public class ExplosionActivationNode : ConstructNode
{
    public float forceScale;

    public void Activate(Vector3 position, float radius, float force)
    {
        if (!nodeEnabled)
            return;

        if (useCount > 0 && _uses >= useCount)
            return;

        ++_uses;

        if (activateDelay > 0)
            StartCoroutine(DelayedActivate(position, radius, force));
        else
            OnActivated(position, radius, force);
    }

    protected virtual IEnumerator DelayedActivate(Vector3 position, float radius, float force)
    {
        yield return new WaitForSeconds(activateDelay);
        OnActivated(position, radius, force);
    }

    protected void OnActivated(Vector3 position, float radius, float force)
    {
        float mForce = force * forceScale;  // Multiply here and not when force found, for support with chain reactions
        // For example, force 100 with forceScale 0.5 gives an impulse of 50. A zero or negative
        // product skips the push but still activates the chain.
        if (mForce > 0)
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null)
                rb.AddExplosionForce(mForce, position, radius, 0, ForceMode.Impulse);
        }

        OnActivated();
    }
}
