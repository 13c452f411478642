/*
 * Keeps one static prefab component loaded from Resources and hands out pooled copies of it.
 * LoadParticle must run before CreateEffect, and FreeParticle tears the pool down.
 */
using UnityEngine;

public class HamburgerDestroyEffect : RecycleableParticle
{
	protected static HamburgerDestroyEffect _hamburgerDestroy;
	
	public HamburgerDestroyEffect()
	{
	}
	
	public static void LoadParticle()
	{
		_hamburgerDestroy = (Resources.Load("Particles/Hamburger_Destroy") as GameObject).GetComponent<HamburgerDestroyEffect>();
		_hamburgerDestroy.CreateRecycler(true);
	}
	
	public static void FreeParticle()
	{
		_hamburgerDestroy.DestroyRecycler();
		_hamburgerDestroy = null;
	}
	
	public static void CreateEffect(Vector3 position)
	{
		_hamburgerDestroy.GetNext(position, Quaternion.identity);
	}
}
