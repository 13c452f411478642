/*
 * Shows a pooled blood splash. LoadParticle must run before CreateBlood, which takes the next
 * pooled instance, tints it and makes it follow a point on a parent transform until its effects
 * end. The instance then frees itself back to the pool.
 */
using UnityEngine;
using System.Collections;

public class BloodEffect : RecycleableObject 
{
	protected static BloodEffect _bloodEffect;
	
	public ParticleSystem particles;
	public Animator effect;
	public SpriteRenderer spriteRenderer;
	
	public static void LoadParticle()
	{
		_bloodEffect = (Resources.Load("Particles/Blood") as GameObject).GetComponent<BloodEffect>();
		_bloodEffect.CreateRecycler(true);
	}
	
	public static void FreeParticle()
	{
		_bloodEffect.DestroyRecycler();
		_bloodEffect = null;
	}
	
	public static void CreateBlood(Transform parent, Vector3 localPos, Vector3 dir, Color c)
	{
		BloodEffect b = _bloodEffect.GetNext() as BloodEffect;
		b.Create(parent, localPos, dir, c);
	}
	
	protected Vector3 _effectPosition;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		// This position is saved so OnFree can put the effect child back after DoPlay has detached
		// it.
		_effectPosition = effect.transform.localPosition;
	}
	
	public void Create(Transform parent, Vector3 localPos, Vector3 dir, Color c)
	{
		float effectDuration = 0.3f;
		
		particles.startColor = c;
		particles.Play();
		
		spriteRenderer.color = c;
		effect.Play("Effect", 0, 0);
		
		// This turns the object so its x axis points along dir.
		_transform.right = dir;
		
		StartCoroutine(DoPlay(parent, localPos, effectDuration, particles.duration));
	}
	
	public override void OnFree()
	{
		base.OnFree();

		particles.Stop();
		
		effect.gameObject.SetActive(true);
		
		Transform t = effect.transform;
		t.parent = _transform;
		t.localPosition = _effectPosition;
	}
	
	private IEnumerator DoPlay(Transform parent, Vector3 pos, float effectDuration, float particleDuration)
	{
		float timeLeft = Mathf.Max(effectDuration, particleDuration);
		float d = 0;
		
		_transform.position = parent.TransformPoint(pos);
		// The effect is detached so the flash stays where it started while the root follows the
		// parent; it is hidden once effectDuration has passed.
		effect.transform.parent = null;
		
		while(d < timeLeft)
		{
			if(parent)
			{
				_transform.position = parent.TransformPoint(pos);

				if(d > effectDuration && effect.gameObject.activeSelf)
				{
					effect.gameObject.SetActive(false);
				}
				yield return 0;
				
				d += Time.deltaTime;
			}
			else
			{
				// A destroyed parent ends the effect early.
				break;
			}
		}
		
		Free();
	}
}
