/*
 * Hides its GameObject on activation without activating attached nodes. StartTurn records whether
 * the object was active, and Rewind restores that state.
 */
using UnityEngine;

public class DestroyNode : ConstructNode
{
    protected bool _activeLastTurn;

    public override void StartTurn()
    {
        base.StartTurn();
        _activeLastTurn = gameObject.activeSelf;
    }

    public override void Rewind()
    {
        base.Rewind();
        if (_activeLastTurn == gameObject.activeSelf)
            return;
        gameObject.SetActive(_activeLastTurn);
    }

    protected override void OnActivated()
    {
        gameObject.SetActive(false);
    }
}
