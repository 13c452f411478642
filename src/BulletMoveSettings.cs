/*
 * Abstract contracts for bullet behaviour. Settings assets fire and step a bullet using collision
 * and termination masks and a bounce count, and they supply a path drawer whose points and
 * material only subclasses can set.
 */
using UnityEngine;

public abstract class BulletPathDrawer
{
	public BulletMovePoint[] points
	{
		get;
		protected set;
	}
	
	public Material material
	{
		get;
		protected set;
	}
	
	public abstract void Draw(Vector3 muzzlePosition, Vector3 reticlePosition);
}

public abstract class BulletMoveSettings : ScriptableObject
{
	public LayerMask collisionMask;
	public LayerMask terminateMask;
	public int bounces;
	
	public abstract Vector3 FireBullet(Transform t, Vector3 position, Vector3 dir);
	
	/// <summary>
	/// The ref parameters carry direction, elapsed flight time and the off-path flag from one call
	/// to the next.
	/// </summary>
	public abstract bool MoveBullet(Transform t, BulletPathDrawer d,
		ref Vector3 f, ref float flightTime, ref bool offPath, out RaycastHit h);
	
	public abstract BulletPathDrawer GetPathDrawer(Transform spawner, Bullet bullet, UIPointManager manager);
}
