/*
 * Drives one zombie on a grid cell through spawning, idling, armor loss, death and revival. The
 * game object's layer doubles as armor state: ARMOR_LAYER while armored, DEFAULT_LAYER once Hit
 * strips the armor. StartTurn snapshots that layer so Rewind and Revive can restore it. Spawn must
 * create the ragdoll before any Kill method, because every death path hands the pose to that
 * ragdoll, marks the zombie dead and inactive, then notifies onKilled. Each frame,
 * UpdateBulletPositions turns the body and head toward the nearest bullet through a look rig built
 * in Awake.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

public class Zombie : MonoBehaviour {

	/// <summary>
	/// DetachArmor only pops armor pieces while the object is still on ARMOR_LAYER; Awake sets it
	/// for armored zombies and Hit drops it.
	/// </summary>
	public const int DEFAULT_LAYER = 8;
	public const int ARMOR_LAYER = 22;

	/// <summary>
	/// Invoked at the end of OnKilled with (this, bonus, bonusPosition); every Kill method passes a
	/// bonus of 0.
	/// </summary>
	public Action<Zombie, int, Vector3> onKilled;
	
	public ZombieJoint[] joints;
	public ArmorPiece[] armorPieces;
	public Collider[] colliders;
	public Animation zombieAnimation;
	public ZombieRagdoll ragdollPrefab;
	public ZombieFire fire;
	public SkinnedMeshRenderer meshRenderer;
	public Material highlightMaterial;
	public Vector3 pointsPosition;
	public SoundCollection zombieSounds;
	public Transform head;
	public Vector3 eyeRotationOffset;
	public Vector3 headRotationLimits;
	public Vector3 headRotationSpeed;
	public Color zombieColor;
	public Rigidbody halloweenHat;
	public GameObject christmasHat;
	public GameObject easterHat;
	public Transform jawBone;
	public Vector3 jawBoneHatRotation;

	[HideInInspector]
	public bool targeted;
	[HideInInspector]
	public UIPointDisplay pointDisplay;	//don't want to assign this as a prefab, so keep it null at first

	public GridPoint point { get; protected set; }
	protected Material _defaultMaterial;
	protected bool _dead;

	/// <summary>
	/// 2 while LevelManager.rampage is set, otherwise 1.
	/// </summary>
	public int multiplier { get { return LevelManager.rampage ? 2 : 1; } }
	/// <summary>
	/// A fresh instance, created inactive by CreateRagdoll on Spawn and again after each revival.
	/// </summary>
	public ZombieRagdoll ragdoll { get; protected set; }

	/// <summary>
	/// Keyed by jointName for the ragdoll and fire calls.
	/// </summary>
	protected Dictionary<string, ZombieJoint> _organizedJoints;
	/// <summary>
	/// Layer captured by StartTurn; while it is still 0 (no turn started), Rewind does nothing.
	/// </summary>
	protected int _previousTurnLayer;
	protected Transform _transform;

	protected Vector3 _defaultHeadEulers;

	/// <summary>
	/// Body-turn and head-turn smoothing state carried between UpdateBulletPositions calls.
	/// </summary>
	protected float _previousRotationWeight;
	protected float _previousRotationAmount;
	protected Vector3 _previousHeadEulers;

	/// <summary>
	/// Once true, _previousHeadEulers stops following the animated head and is only moved by the
	/// smoothed look.
	/// </summary>
	protected bool _viewedBullet;
	protected Transform _lookTransform;
	protected Transform _lookChild;


	void Awake() {
		_transform = transform;
		// Instantiated copies get "(Clone)" appended; stripping it keeps the prefab's name.
		gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);

		// Cached so highlighting can be switched back off.
		_defaultMaterial = meshRenderer.sharedMaterial;

		if(head != null) {
			_defaultHeadEulers = head.localEulerAngles;
		}

		fire.Initialize();

		// Hats for holidays not currently active are destroyed and nulled, so later null checks
		// treat them as absent.
		if(!Holidays.isHalloween && halloweenHat != null) {
			Destroy(halloweenHat.gameObject);
			halloweenHat = null;
		}
		if(!Holidays.isChristmas && christmasHat != null) {
			Destroy(christmasHat.gameObject);
			christmasHat = null;
		}
		if(!Holidays.isEaster && easterHat != null) {
			Destroy(easterHat.gameObject);
			easterHat = null;
		}
		// A worn hat rides along without physics until DetachArmor releases it.
		if(halloweenHat != null) {
			halloweenHat.detectCollisions = false;
			halloweenHat.isKinematic = true;
		}

		// The look rig puts _lookTransform at the head, with its forward along the head's right
		// axis after eyeRotationOffset. _lookChild keeps the head's rotation as a child, so
		// pointing _lookTransform at a direction later makes _lookChild.rotation the head rotation
		// that faces it.
		if(head != null) {
			Quaternion offsetQuaternion = Quaternion.Euler(eyeRotationOffset);
			Matrix4x4 _headLocalMatrix = Matrix4x4.TRS(head.position, head.rotation * offsetQuaternion, Vector3.one);

			_lookTransform = new GameObject("_lookTransform").transform;
			_lookChild = new GameObject("_lookChild").transform;
			_lookChild.parent = _lookTransform;
			_lookTransform.parent = _transform;
			_lookTransform.position = head.position;
			_lookTransform.forward = _headLocalMatrix.MultiplyVector(Vector3.right);
			_lookChild.rotation = head.rotation;
		}

		// Dictionary.Add throws if two joints share a jointName.
		_organizedJoints = new Dictionary<string, ZombieJoint>(joints.Length);
		for(int i = 0; i < joints.Length; i++) {
			_organizedJoints.Add(joints[i].jointName, joints[i]);
		}

		if(armorPieces.Length > 0) {
			gameObject.layer = ARMOR_LAYER;
		}

		_TEMP_IL2CPPAnimationFix.AddAnimation(zombieAnimation);
	}

	/// <summary>
	/// Re-enables the root collider and prepares the ragdoll that every Kill method relies on.
	/// </summary>
	public void Spawn(GridPoint p) {
		point = p;

		GetComponent<Collider>().enabled = true;

		CreateRagdoll();
	}

	public void PlayIdle() {
		// A random start phase keeps idle loops of neighbouring zombies out of step.
		zombieAnimation["idle_A"].normalizedTime = UnityEngine.Random.Range(0f, 1f);
		zombieAnimation.Play("idle_A");
	}

	/// <summary>
	/// Holds the zombie at the first frame of "spawn" with child colliders off; FinalizeSpawn turns
	/// them back on.
	/// </summary>
	public void SetInSpawn() {
		for(int i = 0; i < colliders.Length; i++) {
			colliders[i].enabled = false;
		}

		zombieAnimation.Stop();
		zombieAnimation["spawn"].clip.SampleAnimation(zombieAnimation.gameObject, 0f);
	}

	public void PlaySpawn() {
		// PlayReverseSpawn may have left the clip running backwards.
		zombieAnimation["spawn"].speed = 1f;
		zombieAnimation.Play("spawn");
		zombieAnimation["idle_A"].normalizedTime = UnityEngine.Random.Range(0f, 1f);
		// Idle starts only once the spawn clip ends.
		zombieAnimation.PlayQueued("idle_A");
	}

	public void PlayReverseSpawn() {
		// Speed -1 from normalizedTime 1 plays the spawn clip backwards from its last frame.
		zombieAnimation["spawn"].speed = -1f;
		zombieAnimation["spawn"].normalizedTime = 1f;
		zombieAnimation.Play("spawn");
	}

	/// <summary>
	/// A non-lethal armor hit: armor pops off and the layer drops to DEFAULT_LAYER. A later hit on
	/// this zombie finds no armor pieces to detach.
	/// </summary>
	public void Hit(BulletHitInfo b) {

		DetachArmor(b.force);

		zombieSounds.PlaySound("zombie_armor");

		gameObject.layer = DEFAULT_LAYER;

	}

	public void Kill(Vector3 p, Vector3 force) {
		// Guards against a second death reactivating the ragdoll or raising onKilled twice.
		if(_dead) {
			return;
		}

		DetachArmor(force);
		zombieSounds.PlaySound("zombie_shoot");
		ragdoll.Activate(_organizedJoints, p, force, zombieColor);
		OnKilled(Vector3.zero, 0);
	}

	public void KillExpolosion(Vector3 p, float radius, float force) {
		if(_dead) {
			return;
		}

		// Armor is pushed along the direction from the blast centre to the zombie, scaled by
		// force.
		DetachArmor((_transform.position - p).normalized * force);
		zombieSounds.PlaySound("zombie_impact");
		ragdoll.Explode(_organizedJoints, p, radius, force, zombieColor);

		SZ3Achievements.ExplodeZombie();

		OnKilled(Vector3.zero, 0);
	}

	public void KillForce(Vector3 p, Vector3 force) {
		if(_dead) {
			return;
		}

		DetachArmor(force);
		zombieSounds.PlaySound("zombie_impact");
		ragdoll.Activate(_organizedJoints, p, force, zombieColor);

		SZ3Achievements.SmashZombie();

		// Unlike the other deaths, the contact point is passed on as the bonus position.
		OnKilled(p, 0);
	}

	public void KillFire() {
		SZ3Achievements.BurnZombie();

		if(_dead) {
			return;
		}

		// A unit upward push, since fire has no impact direction.
		DetachArmor(Vector3.up);
		ragdoll.Activate(_organizedJoints);
		OnKilled(Vector3.zero, 0);
	}

	public void Flame(Vector3 pos) {
		if(_dead) {
			return;
		}

		fire.LightNearestNode(pos);
	}

	/// <summary>
	/// Only hides the object; _dead is left unchanged.
	/// </summary>
	public void Recycle() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Undoes this turn for a zombie still alive. It reactivates a hidden one in idle. It also
	/// restores armor that was lost since StartTurn, and puts back the snapshot layer.
	/// </summary>
	public void Rewind() {
		if(_previousTurnLayer == 0) {
			return;
		}

		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
			zombieAnimation.Play("idle_A");
		}
		if(_previousTurnLayer == ARMOR_LAYER && gameObject.layer != ARMOR_LAYER) {
			for(int i = 0; i < armorPieces.Length; i++) {
				armorPieces[i].Rewind();
			}
		}
		gameObject.layer = _previousTurnLayer;
	}

	/// <summary>
	/// Only a dead zombie with a ragdoll can revive. The layer and armor come back first, then fire
	/// nodes reset. OnRevived runs once the ragdoll has reassembled.
	/// </summary>
	public void Revive() {

		if(!_dead || ragdoll == null) {
			return;
		}

		gameObject.layer = _previousTurnLayer;
		if(_previousTurnLayer == ARMOR_LAYER) {
			for(int i = 0; i < armorPieces.Length; i++) {
				armorPieces[i].Rewind();
			}
		}
		fire.OnZombieRevived(_organizedJoints);

		ragdoll.Reassemble(_organizedJoints, OnRevived);

	}

	public void ReleaseRagdoll() {
		if(ragdoll == null) {
			return;
		}

		ragdoll.Release();
	}

	public void UpdateHighlighted() {
		// Losing the target also hides its points display; the display's callback then clears the
		// reference.
		if(!targeted && pointDisplay != null) {
			HidePointDisplay();
		}
		meshRenderer.sharedMaterial = targeted ? highlightMaterial : _defaultMaterial;
	}

	public void HighlightMaterial(bool h) {
		meshRenderer.sharedMaterial = h ? highlightMaterial : _defaultMaterial;
	}

	public Vector3 GetPointsPosition() {
		return _transform.TransformPoint(pointsPosition);
	}

	public Vector3 GetBonusPosition() {
		// Two units above the points position, in the zombie's local space.
		return _transform.TransformPoint(pointsPosition + new Vector3(0f, 2f, 0f));
	}

	public void HidePointDisplay() {
		// Needs a non-null pointDisplay.
		pointDisplay.Hide(OnHidePointDisplay);
	}

	public void StartTurn() {
		_previousTurnLayer = gameObject.layer;
	}

	public void FinalizeSpawn() {
		for(int i = 0; i < colliders.Length; i++) {
			colliders[i].enabled = true;
		}
	}

	/// <summary>
	/// Picks a flinch animation from where the blast lies in the zombie's local XY plane. Example:
	/// local (-10, 3): |x| &gt; |y|, x &lt; 0, sqrMag 109 ≤ 400 gives "bomb_front_close". Local
	/// (30, 5): sqrMag 925 &gt; 400 gives "bomb_back_far".
	/// </summary>
	public void ExplosionReaction(Vector3 position) {
		Vector3 localPosition = _transform.InverseTransformPoint(position);
		localPosition.z = 0;

		string animName = null;
		if(Mathf.Abs(localPosition.x) > Mathf.Abs(localPosition.y)) {
			//X > Y
			float mag = Vector3.SqrMagnitude(localPosition);
			if(localPosition.x < 0) {
				if(mag > 20 * 20) {
					animName = "bomb_front_far";
				}
				else {
					animName = "bomb_front_close";
				}
			}
			else {
				if(mag > 20 * 20) {
					animName = "bomb_back_far";
				}
				else {
					animName = "bomb_back_close";
				}
			}
		}
		else {
			//Y > X
			if(localPosition.y > 0) {
				animName = "bomb_top";
			}
			else {
				animName = "bomb_bottom";
			}
		}

		AnimationState state = zombieAnimation[animName];
		if(string.IsNullOrEmpty(animName) || state == null) {
			return;
		}

		state.normalizedTime = 0;
		// StopAll cuts idle or spawn; idle resumes at a random phase after the flinch.
		zombieAnimation.Play(animName, PlayMode.StopAll);
		zombieAnimation["idle_A"].normalizedTime = UnityEngine.Random.Range(0f, 1f);
		zombieAnimation.PlayQueued("idle_A");
	}

	/// <summary>
	/// Runs per frame. It picks the bullet nearest the head by squared distance. With an empty list
	/// nothing is near, so the turn and look both relax.
	/// </summary>
	public void UpdateBulletPositions(List<BulletBase> bullets) {
		if(head == null) {
			return;
		}

		if(halloweenHat && jawBone) {
			jawBone.localEulerAngles = jawBoneHatRotation;
		}

		Vector3 pos = Vector3.zero;
		float nearestMag = float.MaxValue;
		for(int i = 0; i < bullets.Count; i++) {
			Vector3 p = bullets[i].position;
			float mag = Vector3.SqrMagnitude(head.position - p);
			if(mag < nearestMag) {
				pos = p;
				nearestMag = mag;
			}
		}

		// The target's z is set to 5 less than the zombie's own z before it is converted to local
		// space.
		pos.z = _transform.position.z - 5f;
		Vector3 dif = _transform.InverseTransformPoint(pos);
		// Body turn engages when the target is within 20 local units in x and y and under 800
		// squared distance. The amount is clamped to ±5 and moves toward it at 2 per second, while
		// the weight climbs at 4 per second to 1. Otherwise the amount drops by 2 per second but
		// not below 0, and the weight falls at 4 per second to 0.
		if(Mathf.Abs(dif.x) < 20f && Mathf.Abs(dif.y) < 20f && nearestMag < 800f) {
			float amt = Mathf.Clamp(dif.x, -5f, 5f);
			float spd = 2f * Time.deltaTime;
			if(amt > _previousRotationAmount) {
				_previousRotationAmount = Mathf.Min(_previousRotationAmount + spd, amt);
			}
			else {
				_previousRotationAmount = Mathf.Max(_previousRotationAmount - spd, amt);
			}
			_previousRotationWeight = Mathf.Min(_previousRotationWeight + 4f * Time.deltaTime, 1f);
		}
		else {
			_previousRotationAmount = Mathf.Max(_previousRotationAmount - 2f * Time.deltaTime, 0f);
			_previousRotationWeight = Mathf.Max(_previousRotationWeight - 4f * Time.deltaTime, 0f);
		}

		AnimationState extraState = zombieAnimation["rotate"];
		// "rotate" is blended over idle at the current weight for one Sample only, then weights
		// are reset and idle resumes. The turn therefore shows for this frame and is re-applied on
		// each call.
		if(extraState != null && zombieAnimation.IsPlaying("idle_A") && _previousRotationWeight > 0f) {
			extraState.normalizedTime = _previousRotationAmount;
			extraState.weight = _previousRotationWeight;
			extraState.enabled = true;
			zombieAnimation["idle_A"].weight = 1f - _previousRotationWeight;
			zombieAnimation.Sample();
			zombieAnimation["idle_A"].weight = 1f;
			extraState.weight = 0f;
			extraState.enabled = false;
			zombieAnimation.Play("idle_A");
		}

		Vector3 newEulers = head.localEulerAngles;
		// The head looks straight at a bullet only within 20 units (squared distance 400).
		if(nearestMag < 400f) {
			Vector3 dir = (pos - head.position).normalized;

			_lookTransform.forward = dir;
			head.rotation = _lookChild.rotation;
			newEulers = head.localEulerAngles;
			
			_viewedBullet = true;
		}
		else if(!_viewedBullet) {
			_previousHeadEulers = head.localEulerAngles;
		}

		
		// Each delta is wrapped into ±180 so the head turns the short way; new 350 and previous 10
		// give 340, wrapped to -20.
		Vector3 deltaEulers = newEulers - _previousHeadEulers;
		if(deltaEulers.x > 180f) {
			deltaEulers.x -= 360f;
		}
		if(deltaEulers.y > 180f) {
			deltaEulers.y -= 360f;
		}
		if(deltaEulers.z > 180f) {
			deltaEulers.z -= 360f;
		}
		if(deltaEulers.x < -180f) {
			deltaEulers.x += 360f;
		}
		if(deltaEulers.y < -180f) {
			deltaEulers.y += 360f;
		}
		if(deltaEulers.z < -180f) {
			deltaEulers.z += 360f;
		}
		
		// headRotationSpeed is passed without Time.deltaTime, so whatever limit it sets applies
		// per call, not per second.
		deltaEulers = VectorUtils.MoveTowards(Vector3.zero, deltaEulers, headRotationSpeed);
		_previousHeadEulers += deltaEulers;
		// Keeps the stored angles in 0..360 so the next wrap comparison stays valid.
		if(_previousHeadEulers.x < 0f) {
			_previousHeadEulers.x += 360f;
		}
		if(_previousHeadEulers.y < 0f) {
			_previousHeadEulers.y += 360f;
		}
		if(_previousHeadEulers.z < 0f) {
			_previousHeadEulers.z += 360f;
		}
		head.localEulerAngles = _previousHeadEulers;
		
	}

	/// <summary>
	/// Applies the same smoothed head step as UpdateBulletPositions, but always toward the given
	/// direction. It uses the look rig, which Awake only builds when a head is set.
	/// </summary>
	public void LookDirection(Vector3 dir) {
		if(head == null) {
			return;
		}

		Vector3 newEulers = head.localEulerAngles;
		
			_lookTransform.forward = dir;
			head.rotation = _lookChild.rotation;
			newEulers = head.localEulerAngles;
			
			_viewedBullet = true;

		Vector3 deltaEulers = newEulers - _previousHeadEulers;
		if(deltaEulers.x > 180f) {
			deltaEulers.x -= 360f;
		}
		if(deltaEulers.y > 180f) {
			deltaEulers.y -= 360f;
		}
		if(deltaEulers.z > 180f) {
			deltaEulers.z -= 360f;
		}
		if(deltaEulers.x < -180f) {
			deltaEulers.x += 360f;
		}
		if(deltaEulers.y < -180f) {
			deltaEulers.y += 360f;
		}
		if(deltaEulers.z < -180f) {
			deltaEulers.z += 360f;
		}
		
		deltaEulers = VectorUtils.MoveTowards(Vector3.zero, deltaEulers, headRotationSpeed);
		_previousHeadEulers += deltaEulers;
		if(_previousHeadEulers.x < 0f) {
			_previousHeadEulers.x += 360f;
		}
		if(_previousHeadEulers.y < 0f) {
			_previousHeadEulers.y += 360f;
		}
		if(_previousHeadEulers.z < 0f) {
			_previousHeadEulers.z += 360f;
		}
		head.localEulerAngles = _previousHeadEulers;
		
	}

	protected void DetachArmor(Vector3 force) {
		// The hat is released whenever present; armor pieces only while the layer still says
		// armored.
		if(halloweenHat) {
			halloweenHat.detectCollisions = true;
			halloweenHat.isKinematic = false;
			halloweenHat.transform.parent = null;
			halloweenHat.AddForce(force, ForceMode.Impulse);
		}

		if(gameObject.layer != ARMOR_LAYER) {
			return;
		}

		for(int i = 0; i < armorPieces.Length; i++) {
			armorPieces[i].Detach(force);
		}
	}

	protected void OnKilled(Vector3 bonusPosition, int bonus = 0) {
		// Fire nodes switch to the ragdoll's joints before the body is hidden.
		fire.OnZombieKilled( ragdoll.joints );
		_dead = true;
		gameObject.SetActive(false);

		SZ3Achievements.KillZombie();

		//make sure this isn't last
		if(onKilled != null) {
			onKilled.Invoke(this, bonus, bonusPosition);
		}
	}

	/// <summary>
	/// Clears targeting and the display reference, restores the default material, and prepares a
	/// new ragdoll for the next death.
	/// </summary>
	protected void OnRevived() {
		_dead = false;
		gameObject.SetActive(true);
		targeted = false;
		pointDisplay = null;
		UpdateHighlighted();

		zombieAnimation.Play("idle_A");

		CreateRagdoll();
	}

	protected void CreateRagdoll() {
		// Placed at the zombie and kept inactive.
		ragdoll = Instantiate(ragdollPrefab);
		ragdoll.transform.position = _transform.position;
		ragdoll.gameObject.SetActive(false);
	}

	protected void OnHidePointDisplay() {
		pointDisplay = null;
	}
}
