/*
 * Base for the nodes that make up a bullet's behaviour. An Activate call, with or without a
 * raycast hit, is checked against the enabled flag and the use limit, can be delayed by a
 * coroutine, and is then handled by OnActivated. The default OnActivated forwards the same call to
 * each attached node, so the nodes form a tree. Subclasses extend it by overriding OnActivated and
 * calling base to keep the chain going. PathIntersect is an empty hook.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BulletNode : MonoBehaviour
{
    public BulletNode[] attachedNodes;

    public float activateDelay;

    /// <summary>
    /// A useCount of zero or less means the node has no use limit.
    /// </summary>
    public int useCount = -1;
    public bool defaultEnabled = true;

    [HideInInspector]
    public bool nodeEnabled;
    protected int _uses;

    protected virtual void Awake()
    {
        // nodeEnabled is seeded from defaultEnabled once in Awake and can then be toggled at
        // runtime.
        nodeEnabled = defaultEnabled;
    }

    public virtual void Activate(Bullet b, Vector3 force)
    {
        if (!nodeEnabled || (useCount > 0 && _uses >= useCount))
        {
            return;
        }

        // A use is counted when the call is accepted, not when it runs, so a pending delayed call
        // already takes up a slot.
        _uses++;

        if (activateDelay > 0.0f)
        {
            // Each accepted call starts its own coroutine, so several delayed activations can be
            // pending at once.
            StartCoroutine(DelayedActivate(b, force));
        }
        else
        {
            OnActivated(b, force);
        }
    }

    public virtual void Activate(Bullet b, Vector3 force, RaycastHit h)
    {
        if (!nodeEnabled || (useCount > 0 && _uses >= useCount))
        {
            return;
        }
        _uses++;

        if (activateDelay > 0.0f)
        {
            StartCoroutine(DelayedActivate(b, force, h));
        }
        else
        {
            OnActivated(b, force, h);
        }
    }

    public virtual void PathIntersect(UIPointManager manager, RaycastHit h)
    {
    }

    protected virtual void OnActivated(Bullet b, Vector3 force)
    {
        ActivateAttachedNodes(b, force);
    }

    protected virtual void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        ActivateAttachedNodes(b, force, h);
    }

    protected virtual IEnumerator DelayedActivate(Bullet b, Vector3 force)
    {
        yield return new WaitForSeconds(activateDelay);
        OnActivated(b, force);
    }

    protected virtual IEnumerator DelayedActivate(Bullet b, Vector3 force, RaycastHit h)
    {
        yield return new WaitForSeconds(activateDelay);
        OnActivated(b, force, h);
    }

    /// <summary>
    /// Each child runs its own enabled, use-limit and delay checks, so a child can drop or postpone
    /// the call independently.
    /// </summary>
    protected virtual void ActivateAttachedNodes(Bullet b, Vector3 force)
    {
        for (int i = 0; i < attachedNodes.Length; ++i)
        {
            attachedNodes[i].Activate(b, force);
        }
    }

    protected virtual void ActivateAttachedNodes(Bullet b, Vector3 force, RaycastHit h)
    {
        for (int i = 0; i < attachedNodes.Length; ++i)
        {
            attachedNodes[i].Activate(b, force, h);
        }
    }
}
