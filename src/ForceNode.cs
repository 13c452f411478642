/*
 * Pushes this object's Rigidbody on activation, either with one impulse or with a continuous force
 * every physics step for forceDuration seconds. Attached nodes are activated only once the push is
 * done.
 */
using UnityEngine;
using System.Collections;

public class ForceNode : ConstructNode
{
    public Vector3 force;
    public float forceDuration;

    protected override void OnActivated()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        // Without a non-kinematic Rigidbody the node stops here, so attached nodes are not
        // activated.
        if (!rb)
            return;
        if (rb.isKinematic)
            return;
        
        if (forceDuration > 0)
            StartCoroutine(ForceDuration(rb));
        else
        {
            rb.AddForce(force, ForceMode.Impulse);
            base.OnActivated();
        }
    }

    protected IEnumerator ForceDuration(Rigidbody r)
    {
        float forceTime = 0.0f;
        while (forceTime < forceDuration)
        {
            yield return new WaitForFixedUpdate();
            forceTime += Time.deltaTime;
            r.AddForce(force, ForceMode.Force);
        }

        // Attached nodes fire once the timed force has ended.
        base.OnActivated();
    }
}
