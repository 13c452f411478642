/*
 * Drives a rigidbody projectile with its own gravity vector, a fixed lifetime and optional fire
 * and explosion. Fire registers it, places it one dir ahead, applies force as a velocity change
 * and starts the lifetime coroutine. FixedUpdate applies gravity and ends the bullet once it
 * leaves the level bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletPhysics : BulletBase
{
	public float zombiePhysicsMultiplier = 0.5f;
	public Transform trail;
	
	protected Bounds _levelBounds;
	public Bounds levelBounds
	{
		get{ return _levelBounds;}
	}
	
	public float force;
	public Vector3 gravity;
	
	protected Rigidbody _rigidbody;

	public LayerMask activateLayers;

	public float duration;
	
	public bool explode;
	public bool onFire;
	
	public float explosionForce;
	public float explosionRadius;
	
	public float fireRadius;
	
	protected Vector3 _prevRigidbodyPosition;
	
	private void Awake()
	{
		_transform = transform;
		_rigidbody = GetComponent<Rigidbody>();
		_rigidbody.useGravity = false;
	}
	
	public void Fire(Vector3 position, Vector3 dir, Bounds bounds)
	{
		BulletBase.AddBullet(this);
		
		transform.position = position + dir;
		_rigidbody.AddForce(dir * force, ForceMode.VelocityChange);
		
		_prevRigidbodyPosition = transform.position;
		_levelBounds = bounds;
		
		if (onFire) {
			Flame.CreateCapsuleFlame(transform, Vector3.zero, fireRadius, 0, duration);
		}
		
		StartCoroutine(DelayedDeactivate());
	}
	
	private void FixedUpdate()
	{
		if(Time.timeScale == 0)
			return;
		
		// Shortened by 0.05 so a sweep hit leaves a small gap.
		float dist = Vector3.Distance(_rigidbody.position, _prevRigidbodyPosition) - 0.05f;
		Vector3 dir = (_rigidbody.position - _prevRigidbodyPosition).normalized;
		
		RaycastHit hit;
		
		// Only bodies faster than speed 20 are swept along the last step's direction and moved up
		// to the first hit.
		float v = Vector3.Magnitude(_rigidbody.velocity);
		if(v > 20)
		{
			
			if (_rigidbody.SweepTest(dir, out hit, dist))
			{
				// The sweep starts from where the body is now.
				_rigidbody.position = _rigidbody.position + dir * hit.distance;
			}
		}

		_prevRigidbodyPosition = _rigidbody.position;
		
		_rigidbody.AddForce(gravity, ForceMode.Acceleration);
		
		if(!_levelBounds.Contains(_rigidbody.position))
		{
			Finish();
		}
	}

	public void Finish()
	{
		RemoveBullet(this);
		// Stopping the coroutines keeps DelayedDeactivate from running after a bounds exit has
		// already finished the bullet.
		StopAllCoroutines();

		trail.parent = null;
		Object.Destroy(trail.gameObject, 2);
		Object.Destroy(gameObject);
	}

	
	protected IEnumerator DelayedDeactivate()
	{
		yield return new WaitForSeconds(duration);
		
		// When the lifetime ends, an explosion is made at the current position if explode is set,
		// and this collider is passed to it.
		if(explode)
		{
			Explosion.CreateExplosion(_rigidbody.position, explosionRadius, explosionForce, GetComponent<Collider>());
		}
		
		Finish();
	}
}
