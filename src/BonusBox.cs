/*
 * Stores a level manager and destroys its own game object when a bullet's Hit message reaches it.
 */
using UnityEngine;

public class BonusBox : MonoBehaviour
{
	protected LevelManager _manager;

	public void Initialize(LevelManager m)
	{
		_manager = m;
	}
	
	public void Hit(BulletHitInfo info)
	{
		Object.Destroy(gameObject);
	}
}
