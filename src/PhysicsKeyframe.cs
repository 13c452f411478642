/// <summary>
/// One recorded stop of a grid physics object: its cell, its fixed-point place inside the cell
/// (0 to GridPhysicsObject.unitsPerGridSpace) and the ticks since the keyframe before it.
/// </summary>
public class PhysicsKeyframe
{
	public int gridX;
	public int gridY;
	public long localX;
	public long localY;
	public long ticks;
}
