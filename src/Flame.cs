/*
 * Spawns pooled flame effects that follow a parent transform for a set time, or until the parent
 * is destroyed when the duration is negative, and passes trigger contacts to whatever
 * fire-reacting component the touched collider has. LoadAssets must run before any Create
 * shortcut, since those take instances from the recyclers it sets up on the three prefabs. Each
 * Create restarts the particles and sound and starts DelayedDeactivate, which tracks the parent
 * every frame and then frees the flame. activeFlames counts only flames with a non-negative
 * duration, raised in Create and lowered in OnFree.
 */
using System.Collections;
using UnityEngine;

public class Flame : RecycleableObject
{
	protected static FlameCapsule _flameCapsulePrefab;
	protected static FlameBox _flameBoxPrefab;
	protected static FlameBox _flameBoxNoCollisionPrefab;
	protected Collider _ignore;
	protected ParticleSystem _particle;
	protected SoundReference _sound;
	/// <summary>
	/// Duration of the current use, read by OnFree to decide whether this flame was counted in
	/// activeFlames.
	/// </summary>
	protected float _duration;
	
	// How many non-permanent flames are in the world?
	public static int activeFlames { get; protected set; }
	
	public static void LoadAssets()
	{
		_flameCapsulePrefab = (Resources.Load("Particles/Flame_Capsule") as GameObject).GetComponent<FlameCapsule>();
		_flameCapsulePrefab.CreateRecycler(true);
		_flameBoxPrefab = (Resources.Load("Particles/Flame_Box") as GameObject).GetComponent<FlameBox>();
		_flameBoxPrefab.CreateRecycler(true);
		_flameBoxNoCollisionPrefab = (Resources.Load("Particles/Flame_Box_No_Collision") as GameObject).GetComponent<FlameBox>();
		_flameBoxNoCollisionPrefab.CreateRecycler(true);

		activeFlames = 0;
	}
	
	public static void FreeAssets()
	{
		_flameCapsulePrefab.DestroyRecycler();
		_flameCapsulePrefab = null;
		_flameBoxPrefab.DestroyRecycler();
		_flameBoxPrefab = null;
		_flameBoxNoCollisionPrefab.DestroyRecycler();
		_flameBoxNoCollisionPrefab = null;
		activeFlames = 0;
	}

	public static void RecycleNonPermanentFlames()
	{
	}
	
	// Shortcut functions
	public static FlameCapsule CreateCapsuleFlame(Transform parent, Vector3 localPos, float radius, float height, float duration, bool matchRotation = true)
	{
		FlameCapsule flame = _flameCapsulePrefab.GetNext() as FlameCapsule;
		flame.Create(parent, localPos, radius, height, duration, matchRotation);
		return flame;
	}
	
	public static FlameBox CreateBoxFlame(Transform parent, Vector3 localPos, Vector3 size, float duration, bool matchRotation = true)
	{
		FlameBox flame = _flameBoxPrefab.GetNext() as FlameBox;

		flame.Create(parent, localPos, size, duration, matchRotation);
		return flame;
	}
	
	public static FlameBox CreateBoxFlameNoCollision(Transform parent, Vector3 localPos, Vector3 size, float duration, bool matchRotation = true)
	{
		FlameBox flame = _flameBoxNoCollisionPrefab.GetNext() as FlameBox;

		flame.Create(parent, localPos, size, duration, matchRotation);
		return flame;
	}

	/// <summary>
	/// Checks the collider's components in a fixed order and notifies only the first match: a
	/// collider with both a FireActivationNode and a ZombieCollision only has the node activated.
	/// </summary>
	public static void OnFlameCollision(Vector3 pos, Collider c)
	{
		FireActivationNode fan = c.GetComponent<FireActivationNode>();

		if (fan)
		{
			fan.Activate();
			return;
		}

		ZombieFireNode zf = c.GetComponent<ZombieFireNode>();

		if (zf)
		{
			zf.OnFlameContact();
			return;
		}
		
		ZombieCollision zc = c.GetComponent<ZombieCollision>();

		if (zc)
		{
			zc.Flame(pos);
			return;
		}

		LevelGoalItemPuppy puppy = c.GetComponent<LevelGoalItemPuppy>();

		if (puppy)
			puppy.Flame();
	}
	
	
	protected override void Awake()
	{
		base.Awake();
		_particle = GetComponent<ParticleSystem>();
	}

	private void OnTriggerEnter(Collider c)
	{
		// Skips the parent's collider so a flame does not react to the object carrying it.
		if (_ignore == c)
			return;

		OnFlameCollision(transform.position, c);
	}

	/// <summary>
	/// Create the specified parent, localPosition, duration and matchRotation.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="localPosition">Local position.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="matchRotation">If set to <c>true</c> match rotation of the parent, otherwise use radial falloff</param>
	public void Create(Transform parent, Vector3 localPosition, float duration, bool matchRotation)
	{
		_ignore = parent.GetComponent<Collider>();
		// Stopping before playing restarts the system and its children, so a reused instance
		// begins a fresh emission.
		_particle.Stop(true);
		_particle.Play(true);
		if (duration >= 0)
			activeFlames++;
		_sound = SFXManager.PlaySound("flame");

		// The coroutine runs up to its first yield immediately, so _duration is set before Create
		// returns.
		StartCoroutine(DelayedDeactivate(parent, localPosition, duration, matchRotation));
	}
	
	// RecycleableObject
	public override void OnFree()
	{
		base.OnFree();
		if (_duration >= 0)
			activeFlames--;
		_sound.Stop();
	}
	
	protected IEnumerator DelayedDeactivate(Transform parent, Vector3 localPosition, float duration, bool matchRotation)
	{
		_duration = duration;
		float delta = 0;
		
		// A negative duration keeps looping until the parent is destroyed; duration 2 ends once
		// about two seconds of frame time have added up.
		while (duration < 0 || delta < duration)
		{
			if (parent)
			{
				// With matchRotation the offset is in the parent's local space and its rotation is
				// copied; otherwise the offset is a world-space shift and rotation is untouched.
				if (matchRotation)
				{
					_transform.position = parent.TransformPoint(localPosition);
					_transform.rotation = parent.rotation;
				}
				else
				{
					_transform.position = parent.position + localPosition;
				}

				delta += Time.deltaTime;
				yield return 0;
			}
			else
				break;
		}

		_particle.Stop(true);
		Free();

		yield break;
	}
	
}
