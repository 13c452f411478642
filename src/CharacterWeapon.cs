/*
 * Poses a weapon model between weighted hand anchors and plays the effects of a shot. UpdateIK is
 * meant to be called repeatedly: its first call only starts Initialize, which sets up the anchors,
 * waits for the end of the frame and then captures their IK offsets. Later calls blend the anchor
 * poses by weight, move the weapon toward that blend and let each anchor update its own IK. Fire
 * starts the reload animation, the muzzle flash and the shell ejection at once. Awake fills a pool
 * of four shells and loads the sounds, and OnDestroy releases both.
 */
using UnityEngine;
using System.Collections;

public class CharacterWeapon : MonoBehaviour
{
	public Animator animator;
	public WeaponAnchor[] anchors;
	public float muzzleOffset;
	public Animation anim;
	public Animator muzzleFlash;
	public SoundCollection sounds;
	public Transform shellPosition;
	public RecycleableObject shell;
	public float shellEjectionTime;
	public float shellEjectionVelocity;
	public bool ejectShellUp;
	
	/// <summary>
	/// Kept within 0 to 1. At 0 the weapon snaps fully onto the blended anchor pose, and at 1 it
	/// stays where it is, because the blend uses 1 - weight. The same value is passed on to every
	/// anchor.
	/// </summary>
	public float ikWeight {
		get {
			return _ikWeight;
		}
		
		set {
			_ikWeight = Mathf.Clamp(value, 0, 1);
		}
	}
	
	protected float _ikWeight;
	protected Transform _transform;
	/// <summary>
	/// Set at the very start of Initialize, so only the first UpdateIK call starts the coroutine.
	/// </summary>
	protected bool _initialized;
	
	void Awake()
	{
		_transform = transform;
		muzzleFlash.gameObject.SetActive(false);
		shell.CreateRecycler(4, true, null);
		
		_TEMP_IL2CPPAnimationFix.AddAnimation(anim);
		
		sounds.LoadToManager();
	}
	
	void OnDestroy()
	{
		shell.DestroyRecycler();
		sounds.UnloadFromManager();
	}
	
	public void UpdateIK()
	{
		// The first call poses nothing; posing begins on the next call.
		if (!_initialized) {
			StartCoroutine(Initialize());
			return;
		}

		// With no anchors there is no pose to blend, and anchors[0] below could not be read.
		if (anchors.Length == 0) {
			return;
		}
		
		float weight = 0;
		int i;
		for (i = 0; i < anchors.Length; ++i) {
			weight += anchors[i].weightValue;
		}
		
		Vector3 position = anchors[0].weaponPosition;
		Quaternion rotation = anchors[0].weaponRotation;
		// w is the share of total weight folded in so far; each anchor is blended in by its weight
		// against the weight that share stands for. With weights 1 and 1: w = 0.5,
		// t = 1 / (0.5 * 2 + 1) = 0.5.
		float w = anchors[0].weightValue / weight;
		for (int j = 1; j < anchors.Length; ++j) {
			float t = w * weight;
			// With three equal weights this is a running average: the second anchor gets t = 1/2,
			// and the third gets w = 2/3, so t = 1 / (2 + 1) = 1/3.
			t = anchors[j].weightValue / (t + anchors[j].weightValue);
			position = Vector3.Lerp(position, anchors[j].weaponPosition, t);
			rotation = Quaternion.Lerp(rotation, anchors[j].weaponRotation, t);
			w += anchors[j].weightValue / weight;
		}
		// The weapon moves the fraction 1 - ikWeight of the way from its current pose to the
		// blend.
		_transform.position = Vector3.Lerp(_transform.position, position, 1 - _ikWeight);
		_transform.rotation = Quaternion.Lerp(_transform.rotation,
			rotation, 1 - _ikWeight);
		for (i = 0; i < anchors.Length; ++i) {
			anchors[i].UpdateIK(animator, _ikWeight);
		}
	}
	
	public void Fire(Vector3 dir)
	{
		anim.Play("reload");
		StartCoroutine(MuzzleFlash(dir));
		StartCoroutine(ShellEjection());
		SFXManager.PlaySound("bullet_fire");
	}

	protected IEnumerator Initialize()
	{
		_initialized = true;
		for (int i = 0; i < anchors.Length; ++i) {
			anchors[i].Initialize(animator, _transform);
		}
		// Offsets are captured only after every anchor is initialized and the frame has finished.
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < anchors.Length; ++i) {
			anchors[i].CaptureIKOffset();
		}
	}
	
	protected IEnumerator MuzzleFlash(Vector3 dir)
	{
		// Timing: the screen flashes at once, the camera push and the flash animation follow 0.06
		// s later, and the flash is hidden 0.34 s after that.
		if (muzzleFlash != null) {
			CameraScreenFlash.Flash(.03f);
			yield return new WaitForSeconds(0.06f);
			CameraSpring.AddForce(dir);
			muzzleFlash.gameObject.SetActive(true);
			muzzleFlash.Play("Fire");
			yield return new WaitForSeconds(0.34f);
			muzzleFlash.gameObject.SetActive(false);
		}
	}
	
	protected IEnumerator ShellEjection()
	{
		if (shell != null) {
			yield return new WaitForSeconds(shellEjectionTime);
			// The shell comes from the pool made in Awake and appears 3 units along -z from
			// shellPosition.
			RecycleableObject obj = shell.GetNext(shellPosition.position + new Vector3(0, 0, -3), shellPosition.rotation);
			// The shell is thrown either upward or to the left (negative right) of shellPosition.
			Vector3 direction = (ejectShellUp) ? (shellPosition.up * shellEjectionVelocity) : (shellPosition.right * -shellEjectionVelocity);
			obj.GetComponent<Rigidbody>().velocity = direction;
			obj.GetComponent<Rigidbody>().angularVelocity = Random.onUnitSphere * Random.Range(10f, 15f);
			// After 20 s the shell goes back to the pool. The null check skips this if the object
			// has been destroyed in the meantime.
			yield return new WaitForSeconds(20);
			if (obj != null) {
				obj.Free();
			}
		}
	}
}
