using UnityEngine;

/// <summary>
/// One arc of a previewed bullet path: where and when it starts and ends, its launch velocity, and
/// the hit that ends it.
/// </summary>
public class BulletMovePoint
{
	public Vector3 start;
	public Vector3 end;
	public float startTime;
	public float endTime;
	public Vector3 velocity;
	public RaycastHit hit;
	// True when the arc ends on a terminating layer, so no later arc follows.
	public bool terminate;
}
