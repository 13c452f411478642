/*
 * Forwards bullet hits on this collider to its block as 3 damage.
 */
using UnityEngine;

public class DestructibleBlockCollision : MonoBehaviour
{
	public DestructibleBlock parent;
	
	public void Hit(BulletHitInfo info)
	{
		parent.Hit(info.point, 3);
	}
}
