/*
 * Spawns a capsule flame of the given radius and height at firePosition on activation, then
 * activates attached nodes. With a negative, infinite duration, StartTurn records the current
 * flame so that Rewind can free one spawned during that turn.
 */
using UnityEngine;

public class CapsuleFireNode : ConstructNode
{
    public float radius = 6.0f;
    public float duration = 2.0f;
    public Vector3 firePosition;
    public float height;

    protected FlameCapsule _flame;
    protected FlameCapsule _flameLastTurn;

    public override void StartTurn()
    {
        base.StartTurn();
        if (duration < 0)   // Infinite duration flame
            _flameLastTurn = _flame;
    }

    public override void Rewind()
    {
        base.Rewind();

        if (duration >= 0)
            return;

        // A flame that already existed at turn start is left burning.
        if (_flameLastTurn != null)
            return;

        if (_flame == null) // The flame may have completed its animation and freed itself
            return;
        
        _flame.Free();
    }

    protected override void OnActivated()
    {
        _flame = Flame.CreateCapsuleFlame(transform, firePosition, radius, height, duration, false);
        base.OnActivated();
    }
}
