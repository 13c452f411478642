/*
 * Moves a scripted projectile whose motion comes from BulletMoveSettings. Each Update it takes one
 * step, fires its node lists and sends a Hit message to struck objects. Fire registers the bullet
 * in the shared active list and Finish removes it.
 */
using UnityEngine;

public struct BulletHitInfo
{
	public Bullet bullet;
	public Vector3 point;
	public Vector3 force;

	public BulletHitInfo(Bullet b, Vector3 p, Vector3 f)
	{
		bullet = b;
		point = p;
		force = f;
	}
}

public class Bullet : BulletBase
{
	public float zombiePhysicsMultiplier = 0.5f;
	
	public BulletMoveSettings bulletMoveSettings;
	public float physicsMultiplier = 0.6f;
	
	protected bool _offPath;
	public bool offPath
	{
		get{return _offPath;}
	}
	
	public Transform trail;
	public float trailDestroyDelay = 2;
	
	public BulletNode[] fireNodes;
	public BulletNode[] zombieNodes;
	public BulletNode[] collisionNodes;
	
	public LayerMask activateLayers;

	protected Vector3 _velocity;
	protected float _flightTime;
	
	public Bounds levelBounds
	{
		get{ return _levelBounds;}
	}
	
	protected Bounds _levelBounds;
	
	protected BulletPathDrawer _pathDrawer;
	
	private void Awake()
	{
		_transform = transform;
	}
	
	private void OnDestroy()
	{
	}
	
	public void Fire(Vector3 position, Vector3 dir, Bounds bounds, BulletPathDrawer d)
	{
		AddBullet(this);
		
		_pathDrawer = d;
		
		// Without a path drawer, the bullet counts as off its drawn path from the start.
		if(_pathDrawer == null)
		{
			_offPath = true;
		}
		
		_velocity = bulletMoveSettings.FireBullet(_transform, position, dir);
		_levelBounds = bounds;
		
		for(int i = 0; i < fireNodes.Length; i++)
		{
			fireNodes[i].Activate(this, _velocity);
		}
	}
	
	private void Update()
	{
		if(Time.timeScale == 0)
			return;
		
		MoveBullet();

		if(!_levelBounds.Contains(_transform.position))
		{
			Finish();
		}
	}
	

	protected void MoveBullet()
	{
		Vector3 prevPosition = _transform.position;
		
		RaycastHit hit;
		
		Vector3 prevVelocity = _velocity;
		
		// Collision handling uses the velocity from before the move, since the settings may change
		// _velocity on impact.
		if(bulletMoveSettings.MoveBullet(_transform, _pathDrawer, ref _velocity, ref _flightTime, ref _offPath, out hit))	
		{
			for(int i = 0; i < collisionNodes.Length; i++)
			{
				collisionNodes[i].Activate(this, prevVelocity, hit);
			}
			
			
			if(hit.rigidbody && !hit.rigidbody.isKinematic && physicsMultiplier > 0)
			{
				hit.rigidbody.AddForceAtPosition(prevVelocity * physicsMultiplier, hit.point, ForceMode.Impulse);
			}
			else if(prevVelocity.sqrMagnitude > 10 * 10)
			{
				SFXManager.PlaySound("bullet_bounce");
			}
			
			
			if(prevVelocity.sqrMagnitude > 10 * 10)
			{
				CameraSpring.AddForce(prevVelocity.normalized * 10);
				BulletSparks.CreateSparks(_transform.position);
			}

		}
		
		Ray ray = new Ray(prevPosition, (_transform.position - prevPosition).normalized);
		// The segment just travelled, extended by 0.005, is checked first for zombies on layer 8
		// and then for objects in activateLayers.
		float dist = Vector3.Distance(prevPosition, _transform.position) + 0.005f;
		
		if(Physics.Raycast(ray, out hit, dist, (1 << 8)))
		{
			for(int i = 0; i < zombieNodes.Length; i++)
			{
				zombieNodes[i].Activate(this, prevVelocity * zombiePhysicsMultiplier, hit);
			}
		}

		if(Physics.Raycast(ray, out hit, dist, activateLayers.value))
		{
			BulletHitInfo info = new BulletHitInfo(this, hit.point, prevVelocity);
			
			
			// Any Hit method on the struck object, such as BonusBox.Hit, receives the info;
			// objects without one are skipped.
			hit.collider.gameObject.SendMessage("Hit", info, SendMessageOptions.DontRequireReceiver);
		}

	}
	
	public void Finish()
	{
		RemoveBullet(this);
		
		// The trail is detached so it stays for trailDestroyDelay seconds after the bullet is
		// gone.
		trail.parent = null;
		Object.Destroy(trail.gameObject, trailDestroyDelay);
		Object.Destroy(gameObject);
	}
}
