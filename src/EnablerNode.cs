using UnityEngine;

public class EnablerNode : ConstructNode
{
    public ConstructNode[] enabledNodes;    // Place holder that will have more specific types (like a nearby door)
    public bool enabledValue = true;
    
    protected override void OnActivated()
    {
        // The enabled flags change before attached nodes are activated, so the chain already sees
        // the new state.
        for (int i = 0; i < enabledNodes.Length; ++i)
            enabledNodes[i].nodeEnabled = enabledValue;
        base.OnActivated();
    }
}
