/*
 * Shows pooled blood mist particles, loaded with LoadParticle before CreateBlood is used. Each
 * instance follows a point on its parent for the particle duration plus one second, or until the
 * parent is destroyed, then frees itself.
 */
using UnityEngine;
using System.Collections;

public class BloodMist : RecycleableObject 
{
	protected static BloodMist _bloodMist;

	
	public ParticleSystem particles;
	
	
	public static void LoadParticle()
	{
		_bloodMist = (Resources.Load("Particles/Blood_Mist") as GameObject).GetComponent<BloodMist>();
		_bloodMist.CreateRecycler(true);
	}
	
	public static void FreeParticle()
	{
		_bloodMist.DestroyRecycler();
		_bloodMist = null;
	}
	
	public static void CreateBlood(Transform parent, Vector3 localPos, Color c)
	{
		BloodMist b = _bloodMist.GetNext() as BloodMist;
		b.Create(parent, localPos, c);
	}
	
	public void Create(Transform parent, Vector3 localPos, Color c)
	{
		particles.startColor = c;
		particles.Play();
		
		StartCoroutine(DoPlay(parent, localPos, particles.duration + 1));
	}
	
	public override void OnFree()
	{
		base.OnFree();

		particles.Stop();
	}
	
	private IEnumerator DoPlay(Transform parent, Vector3 pos, float d)
	{
		float t = 0;

		while(t < d)
		{
			if(parent)
			{
				// The position is set again each frame so the mist moves with the parent.
				_transform.position = parent.TransformPoint(pos);
				yield return 0;
				
				t += Time.deltaTime;
			}
			else
			{
				break;
			}
		}
		
		Free();
	}
}
