/*
 * Activates the node from Start, so it fires once at scene start when enabled.
 */
using UnityEngine;

public class AutoActivationNode : ConstructNode
{
    void Start()
    {
        Activate();
    }
}
