using UnityEngine;

/// <summary>
/// Waypoint: a type plus a world position.
/// </summary>
public struct PlayerWaypoint
{
	public PlayerWaypointType type;
	public Vector3 position;

	public PlayerWaypoint(PlayerWaypointType t, Vector3 p)
	{
		type = t;
		position = p;
	}
}
