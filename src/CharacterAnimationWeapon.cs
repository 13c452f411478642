/*
 * Poses a weapon-holding character. Aim sets targets for the IK and look-at weights, places the
 * weapon along the aim direction and returns the muzzle's distance. LateUpdate moves each weight
 * toward its target, and OnAnimatorIK applies them.
 */
using UnityEngine;


public class CharacterAnimationWeapon : CharacterAnimation {

	public CharacterWeapon weapon;
	public AnimationCurve weaponDistanceCurve;
	public float maxWeaponDistance;
	protected Transform _weaponTransform;
	
	protected int _aimState;
	protected int _recoilState;
	protected int _idleState;
	
	protected float _targetIkValue;
	protected Vector3 _targetLookPoint;
	protected float _targetLookValue;
	protected float _lookWeight;
	protected float _ikWeight = 1f;
	
	protected bool _aiming;
	protected float _aimDirection;
	
	public override bool looking {
		get {return _lookWeight > 0.95f;}
	}
	
	void Awake() {
		_weaponTransform = weapon.transform;
		
		_aimState = Animator.StringToHash("Aim");
		_recoilState = Animator.StringToHash("Shooting Recoil");
		_idleState = Animator.StringToHash("Idle");
	}
	
	void OnAnimatorIK(int layer) {
		weapon.UpdateIK();
		
		animator.SetLookAtPosition(_targetLookPoint);
		animator.SetLookAtWeight(_lookWeight);
	}
	
	void LateUpdate() {
		float _v;
		// Each weight moves toward its target at 5 per second and is clamped to 0..1. At 60 fps it
		// moves about 0.083 a frame, so going from 0 to 1 takes a fifth of a second.
		if (_targetIkValue > _ikWeight) {
			_v = 1;
		}
		else if (_targetIkValue < _ikWeight) {
			_v = -1;
		}
		else {
			_v = 0;
		}
		
		_ikWeight += 5f * Time.deltaTime * _v;
		_ikWeight = Mathf.Clamp(_ikWeight, 0f, 1f);
		weapon.ikWeight = _ikWeight;
		
		if (_targetLookValue > _lookWeight) {
			_v = 1;
		}
		else if (_targetLookValue < _lookWeight) {
			_v = -1;
		}
		else {
			_v = 0;
		}
		
		_lookWeight += 5f * Time.deltaTime * _v;
		_lookWeight = Mathf.Clamp(_lookWeight, 0f, 1f);
		
		// While the animator is disabled, for example during Move, OnAnimatorIK does not run, so
		// the weapon's IK is updated here instead.
		if(!animator.enabled) {
			weapon.UpdateIK();
		}
	}
	
	public override float Aim(Vector3 firePos, Vector3 dir, Vector3 reticlePos) {
		float angle = Vector3.Angle(Vector3.up, dir);
		
		// The curve is sampled by angle / 180. An aim straight up samples it at 0 and a horizontal
		// aim at 0.5, and the result scales maxWeaponDistance.
		float distance = weaponDistanceCurve.Evaluate(angle/180f) * maxWeaponDistance;
		
		animator.Play(_aimState, 0, angle/180f);
		
		_aiming = true;
		_aimDirection = angle;
		
		
		_targetIkValue = 1f;
		_targetLookValue = 1f;
		_targetLookPoint = reticlePos;
		
		_weaponTransform.right = dir;
		_weaponTransform.localPosition = firePos + dir * distance;
		
		// The caller offsets the fire position by this amount along the direction, which puts it
		// at the muzzle.
		return distance + weapon.muzzleOffset;
	}
	
	public override void Relax() {
		_targetIkValue = 0;
		_targetLookValue = 0;
	}

	public override float Fire(Vector3 dir) {
		animator.Play(_recoilState);
		
		weapon.Fire(dir);
		
		return 0f;
	}
	
	public override void Idle() {
		animator.Play(_idleState);
	}
}
