/*
 * Base class for activatable nodes. Activate filters by nodeEnabled and useCount, counts the use,
 * then calls OnActivated either at once or after activateDelay. The default OnActivated activates
 * every attached node, which forms chains. StartTurn snapshots the use count and enabled state,
 * and Rewind restores them.
 */
using UnityEngine;
using System.Collections;

public abstract class ConstructNode : MonoBehaviour
{
    public ConstructNode[] attachedNodes;   // Place holder that will have more specific types (like a nearby door)
    public float activateDelay;

    /// <summary>
    /// Zero or less means unlimited uses. With 1, only the first activation passes and later ones
    /// return early.
    /// </summary>
    public int useCount = -1;
    public bool defaultEnabled = true;

    [HideInInspector]
    public bool nodeEnabled;
    
    protected int _uses;
    protected int _usesLastTurn;
    protected bool _nodeEnabledLastTurn;

    protected virtual void Awake()
    {
        nodeEnabled = defaultEnabled;
    }

    public virtual void Activate()
    {
        if (!nodeEnabled)
            return;
        if (useCount > 0 && _uses >= useCount)
            return;

        // The use is counted before any delay, so a pending delayed activation already takes its
        // slot.
        ++_uses;

        if (activateDelay > 0)
            StartCoroutine(DelayedActivate());
        else
            OnActivated();
    }

    // Saves the turn information
    public virtual void StartTurn()
    {
        _usesLastTurn = _uses;
        _nodeEnabledLastTurn = nodeEnabled;
    }

    // Revert to the turn information
    public virtual void Rewind()
    {
        _uses = _usesLastTurn;
        nodeEnabled = _nodeEnabledLastTurn;
    }

    protected virtual void OnActivated()
    {
        ActivateAttachedNodes();
    }

    protected virtual void ActivateAttachedNodes()
    {
        for (int i = 0; i < attachedNodes.Length; ++i)
            attachedNodes[i].Activate();
    }

    protected virtual IEnumerator DelayedActivate()
    {
        yield return new WaitForSeconds(activateDelay);
        OnActivated();
    }
}
