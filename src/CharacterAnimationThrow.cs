/*
 * Poses a throwing character. Aim plays the Aim state at a normalized time taken from the aim
 * angle and shows the ball. Fire plays Throw, plays a sound and hides the ball after fireDelay,
 * which it also returns as the wait before the bullet spawns.
 */
using UnityEngine;
using System.Collections;

public class CharacterAnimationThrow : CharacterAnimation {

	public GameObject ball;
	public float fireDelay;
	
	public SoundCollection sounds;
	
	protected float _lookWeight;
	protected float _lookAngle;
	protected int _idleState;
	protected int _aimState;
	protected int _windUpState;
	
	public override bool looking {
		get {return _lookWeight > 0.95f;}
	}
	
	void Awake() {
		_idleState = Animator.StringToHash("Idle");
		_aimState = Animator.StringToHash("Aim");
		_windUpState = Animator.StringToHash("Wind Up");
		
		sounds.LoadToManager();
	}
	
	void OnDestroy() {
		sounds.UnloadFromManager();
	}
	
	public override float Aim(Vector3 firePos, Vector3 dir, Vector3 reticlePos) {
		// The angle from straight up divided by 180 gives 0 to 1, so aiming horizontally selects
		// normalized time 0.5.
		_lookAngle = Vector3.Angle(Vector3.up, dir) / 180f;
		_lookWeight = 1f;
		
		animator.Play(_aimState, 0, _lookAngle);
		
		ball.gameObject.SetActive(true);
		
		// The fire point is always placed 3 units along the aim direction.
		return 3f;
	}
	
	public override void Relax() {
		_lookWeight = 0;
	}

	public override float Fire(Vector3 dir) {
		animator.SetFloat("Throw Angle", _lookAngle);
		animator.Play("Throw");
		StartCoroutine(DelayedFire());
		
		SFXManager.PlaySound("throw");
		
		return fireDelay;
	}
	
	protected IEnumerator DelayedFire() {
		
		if (fireDelay > 0) {
			yield return new WaitForSeconds(fireDelay);
		}
		
		ball.gameObject.SetActive(false);
	}
	
	public override void Idle() {
		animator.Play(_idleState);
	}
}
