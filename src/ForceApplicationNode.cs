/*
 * Pushes rigidbodies that touch or enter this node's collider. On activation it either gives each
 * tracked body one impulse, or, when applyConstantForce is set, toggles a steady force that
 * FixedUpdate applies every physics step. The trigger and collision callbacks keep the tracked
 * list that both paths read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ForceApplicationNode : ConstructNode
{
    public Vector3 force;
    public bool applyConstantForce;

    /// <summary>
    /// Flipped by each activation in constant mode, so a second activation stops the force; impulse
    /// mode never reads it.
    /// </summary>
    protected bool _activated;
    /// <summary>
    /// Holds rigidbodies currently touching or inside the trigger; Contains prevents duplicates
    /// when both a trigger and a collision report the same body.
    /// </summary>
    protected List<Rigidbody> _attachedItems;

    protected override void Awake()
    {
        base.Awake();
        _attachedItems = new List<Rigidbody>(10);
    }

    protected override void OnActivated()
    {
        if(!applyConstantForce)
            ForceImpulse();
        else
            _activated = !_activated;
        // The base call runs in both modes, after the impulse or the toggle.
        base.OnActivated();
    }

    void OnTriggerEnter(Collider c)
    {
        Rigidbody rb = c.GetComponent<Rigidbody>();
        if (!rb)
            return;

        if (!_attachedItems.Contains(rb))
            _attachedItems.Add(rb);
    }

    void OnTriggerExit(Collider c)
    {
        Rigidbody rb = c.GetComponent<Rigidbody>();
        if (!rb)
            return;

        _attachedItems.Remove(rb);
    }

    void OnCollisionEnter(Collision c)
    {
        Rigidbody rb = c.rigidbody;
        if (!rb)
            return;

        if (!_attachedItems.Contains(rb))
            _attachedItems.Add(rb);
    }

    void OnCollisionExit(Collision c)
    {
        Rigidbody rb = c.rigidbody;
        if (!rb)
            return;

        _attachedItems.Remove(rb);
    }

    void FixedUpdate()
    {
        if (!applyConstantForce || !_activated)
            return;

        // Rigidbodies destroyed while inside send no exit, so they are dropped here.
        _attachedItems.RemoveAll(rb => rb == null);
        for(int i = 0; i < _attachedItems.Count; ++i)
        {
            _attachedItems[i].AddForce(force, ForceMode.Force);
        }
    }

    protected void ForceImpulse()
    {
        // Destroyed bodies can linger between activations, so they are cleared before the impulse
        // loop.
        _attachedItems.RemoveAll(rb => rb == null);
        for (int i = 0; i < _attachedItems.Count; ++i)
        {
            _attachedItems[i].AddForce(force, ForceMode.Impulse);
        }
    }
}
