/*
 * Forwards turn snapshots and rewinds to each listed node, in array order.
 */
using UnityEngine;

public class RewindableNodeCollection : RewindableObject
{
    public ConstructNode[] nodes;
    public override bool destroyed
    {
        get
        {
            // Unity's overloaded equality makes this true once the component has been destroyed.
            return this == null;
        }
    }

    public override void StartTurn()
    {
        for (int i = 0; i < nodes.Length; ++i)
            nodes[i].StartTurn();
    }

    public override void Rewind()
    {
        for (int i = 0; i < nodes.Length; ++i)
            nodes[i].Rewind();
    }
}
