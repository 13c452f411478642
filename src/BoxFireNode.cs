/*
 * Spawns a box-shaped flame at firePosition with the given size on activation, then activates
 * attached nodes. For a negative, infinite duration, StartTurn records the current flame so that
 * Rewind can free one created during the turn.
 */
using UnityEngine;

public class BoxFireNode : ConstructNode
{
    public float duration = 2.0f;
    public Vector3 firePosition;
    public Vector3 size;

    protected FlameBox _flame;
    protected FlameBox _flameLastTurn;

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

        // A flame that was recorded at turn start is left burning.
        if (_flameLastTurn != null)
            return;

        if (_flame == null)// The flame may have completed its animation and freed itself
            return;

        _flame.Free();
    }

    protected override void OnActivated()
    {
        _flame = Flame.CreateBoxFlame(transform, firePosition, size, duration, true);
        base.OnActivated();
    }
}
