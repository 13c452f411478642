/*
 * Spawns pooled spark particles. LoadParticle must run before CreateSparks, which places the next
 * pooled instance at a position with no rotation, and FreeParticle removes the pool.
 */
using UnityEngine;

public class BulletSparks : RecycleableParticle 
{
	protected static BulletSparks _bulletSparks;
	
	public static void LoadParticle()
	{
		_bulletSparks = (Resources.Load("Particles/Bullet_Sparks") as GameObject).GetComponent<BulletSparks>();
		_bulletSparks.CreateRecycler(true);
	}
	
	public static void FreeParticle()
	{
		_bulletSparks.DestroyRecycler();
		_bulletSparks = null;
	}
	
	public static void CreateSparks(Vector3 position)
	{
		_bulletSparks.GetNext(position, Quaternion.identity);
	}
}
