/*
 * Serves as the base for objects simulated on a fixed-point grid and replayed from keyframes. A
 * position is a cell plus a local offset in units, with gridSpaceCenter marking the middle of a
 * cell. Subclasses record PhysicsKeyframe entries that hold tick durations since the previous
 * entry. Replay sums those durations to interpolate the transform between keyframe positions.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GridPhysicsObject : MonoBehaviour
{
    public const long unitsPerGridSpace     = 18014398509481984; //2^54 since we've determined this is our universal constant
    public const long ticksPerTimeUnit      = 1048576; //2^20
    public const long timeUnitsPerSecond    = 16; //2^4
    public const long ticksPerSecond        = timeUnitsPerSecond * ticksPerTimeUnit; //2^24
    public const long unitsPerTick          = unitsPerGridSpace / ticksPerSecond;  //2^30
    /// <summary>
    /// Half a cell in units; local offsets run from 0 up to unitsPerGridSpace.
    /// </summary>
    public const long gridSpaceCenter       = unitsPerGridSpace / 2;

    protected int _gridX;
    protected int _gridY;
    /// <summary>
    /// Offset within the cell in units, with gridSpaceCenter as the cell's middle; velocities are
    /// in units per tick.
    /// </summary>
    protected long _localX;
    protected long _localY;
    protected long _xVelocity;
    protected long _yVelocity;

    protected List<PhysicsKeyframe> _keyframes;
    /// <summary>
    /// Ticks elapsed since the last recorded keyframe, which become the next keyframe's duration.
    /// </summary>
    protected long _ticksSinceLastKeyframe;

    protected Grid _drawGrid;

    public abstract void Add(int gX, int gY, GridPhysicsObject[,] objects);
    public abstract long TicksUntilNextGridSpace();
    public abstract bool Move(long ticks, GridSpaceOrientation[,] grid, GridPhysicsObject[,] objects);
    public abstract void CheckCollisions(GridPhysicsObject[,] objects);

    protected GridPhysicsObject()
    {}

    void Awake ()
    {
        // The keyframe list exists only after Awake has run.
        _keyframes = new List<PhysicsKeyframe>(20); 
    }

    public virtual bool Replay(float time, Grid g)
    {
        _ticksSinceLastKeyframe = 0;
        if (_keyframes.Count == 0)
            return false;
        _drawGrid = g;
        // Time is given in time units, not seconds: 1.5 becomes 1.5 × 2^20 = 1,572,864 ticks.
        // Until the first keyframe's duration has elapsed, the object stays where it is.
        long ticks = (long)(time * ticksPerTimeUnit);
        if (ticks < _keyframes[0].ticks)
            return true;
        long timeTotal = 0;
        long prevTimeTotal = 0;
        for (int i=0;i<_keyframes.Count;i++)
        {
            // Keyframe ticks are durations, so they are summed to find the keyframe whose span
            // contains the time. Entry 0 always ends at or before the time, since earlier times
            // returned above, so i is at least 1 when the lerp runs.
            prevTimeTotal = timeTotal;
            timeTotal += _keyframes[i].ticks;
            if (timeTotal <= ticks)
                continue;
            //This is the next keyframe
            float normalizedTime = (float)(ticks - prevTimeTotal) / (float)_keyframes[i].ticks;
            Vector3 prevPos = KeyframeToPosition(_keyframes[i-1], g);
            Vector3 nextPos = KeyframeToPosition(_keyframes[i], g);
            transform.position = Vector3.Lerp(prevPos, nextPos, normalizedTime);
            return true;
        }
        // Past the last keyframe the object settles there, the list is cleared, and false signals
        // that the replay has finished.
        transform.position = KeyframeToPosition(_keyframes[_keyframes.Count-1], g);
        _keyframes.Clear();
        return false;
    }

    protected virtual Vector3 KeyframeToPosition(PhysicsKeyframe k, Grid g)
    {
        // The offset from the centre is divided by unitsPerGridSpace, so a local position three
        // quarters across a cell lands 0.25 from the cell's position on that axis.
        Vector3 gridPosition = GridUtils.PositionAtPoint(g.width, g.height, new GridPoint(k.gridX, k.gridY));
        return gridPosition + new Vector3((k.localX - gridSpaceCenter) / (float)unitsPerGridSpace, (k.localY - gridSpaceCenter) / (float)unitsPerGridSpace, 0.0f);
    }
}
