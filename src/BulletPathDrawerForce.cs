/*
 * Builds a bouncing trajectory preview. The aim distance sets a launch speed, and then each of the
 * bounces slots gets an arc sampled under constant acceleration, raycast against collisionMask and
 * written to its ArcDrawer. The end position and the reflected velocity pass to the next arc
 * through ref. The times, hit and terminate flag of each slot go into points, which
 * BulletMoveSettingsForce replays. Goal items that are hit go to the manager, and layer-8 hits
 * along the arc go to the bullet's zombie nodes.
 */
using UnityEngine;

public class BulletPathDrawerForce : BulletPathDrawer {

	protected Bullet _bullet;
	protected UIPointManager _manager;

	protected ArcDrawer[] _arcs;

	protected float _minVelocity;
	protected float _maxVelocity;

	protected Vector3 _acceleration;

	protected float _bounceMultiplier;

	protected LayerMask _collisionMask;

	protected LayerMask _terminateMask;
	
	public BulletPathDrawerForce (Transform spawner, Bullet b, UIPointManager manager, Material pathMaterial, int bounces, float minV, float maxV, Vector3 acceleration, float multiplier, LayerMask cMask, LayerMask tMask) {
		// Instantiate gives the drawer its own copy of the material rather than the shared asset.
		material = GameObject.Instantiate(pathMaterial);

		_bullet = b;
		_manager = manager;

		_minVelocity = minV;
		_maxVelocity = maxV;

		_acceleration = acceleration;

		_bounceMultiplier = multiplier;

		_collisionMask = cMask;
		_terminateMask = tMask;

		_arcs = new ArcDrawer[bounces];
		for (int i = 0; i < _arcs.Length; i++) {
			_arcs[i] = new ArcDrawer(spawner, 200, 0.25f, material);
		}

		points = new BulletMovePoint[bounces];
	}

	public override void Draw (Vector3 muzzlePosition, Vector3 reticlePosition) {
		float dist = Vector3.Distance(muzzlePosition, reticlePosition);
		// Maps an aim distance of 10–30 units to 0–1, clamped; for example 20 units gives 0.5, a
		// speed halfway between min and max.
		float percent = Mathf.Clamp((dist - 10) / (30 - 10), 0f, 1f);

		Vector3 pos = muzzlePosition;
		Vector3 force = (reticlePosition - muzzlePosition).normalized * Mathf.Lerp(_minVelocity, _maxVelocity, percent);

		for (int i = 0; i < _arcs.Length; i++) {
			float startTime;
			bool prevTerminate;
			if (i == 0) {
				startTime = 0f;
				prevTerminate = false;
			}
			else {
				startTime = points[i - 1].endTime;
				prevTerminate = points[i - 1].terminate;
			}

			// Once a segment ends on a terminate-layer collider, every later slot becomes a null
			// arc, because those arcs are marked terminate too.
			if (!prevTerminate) {
				points[i] = DrawArc(i, startTime, ref pos, ref force);
			}
			else {
				points[i] = DrawNullArc(i, startTime, ref pos, ref force);
			}
		}
	}

	protected BulletMovePoint DrawArc (int ind, float startTime, ref Vector3 pos, ref Vector3 force) {
		BulletMovePoint movePoint = new BulletMovePoint();

		Vector3 prevPos = pos;
		Vector3 scanPos = prevPos;
		float distance = 0f;

		float prevPointTime = 0f;
		float prevInterval = 0f;

		movePoint.start = prevPos;
		movePoint.startTime = startTime;
		movePoint.velocity = force;

		int ln = 0;

		int pointCount = 200;
		// Samples 200 points 0.05 s apart, up to 10 s of flight, each computed in closed form from
		// the arc's start.
		for (int i = 1; i <= pointCount; i++) {
			float time = i * 0.05f;
			Vector3 point = pos + new Vector3(force.x * time + 0.5f * _acceleration.x * time * time, force.y * time + 0.5f * _acceleration.y * time * time, 0f);

			float d = Vector3.Distance(prevPos, point);
			distance += d;

			// Raycasts are batched: once the accumulated path length exceeds 1 unit, one ray from
			// the last scan position covers it.
			if (distance > 1f) {
				Vector3 scanDir = (point - scanPos).normalized;
				
				RaycastHit hit;
				if (Physics.Raycast(scanPos, scanDir, out hit, distance, _collisionMask.value)) {
					pos = hit.point;

					// Hit time is interpolated linearly across the batch; for example prevInterval
					// 0.5, time 0.6, distance 1.2 and hit.distance 0.6 give 0.55, and v + a·0.55
					// is then reflected.
					float totalScan = prevInterval + hit.distance / distance * (time - prevInterval);
					force = Vector3.Reflect(new Vector3(force.x + _acceleration.x * totalScan, force.y + _acceleration.y * totalScan, 0f), hit.normal) * _bounceMultiplier;
					
					Vector3 pathDir = (point - prevPos).normalized;
					_arcs[ind].SetSegment(i - 1, prevPos, pathDir, prevPointTime);
					_arcs[ind].SetSegment(i, hit.point, pathDir, hit.distance);

					// The hit adds one extra segment that ends at the hit point, so i + 1 segments
					// are in use.
					ln = i + 1;

					HighlightZombies(new Ray(scanPos, scanDir), hit.distance + 0.1f);

					movePoint.end = hit.point;
					movePoint.endTime = startTime + totalScan;
					movePoint.hit = hit;
					movePoint.terminate = (_terminateMask.value & (1 << hit.collider.gameObject.layer)) != 0;

					LevelGoalItem item = hit.collider.GetComponent<LevelGoalItem>();
					if (item) {
						_manager.TargetGoalItem(item);
					}

					break;
				}
				
				
				HighlightZombies(new Ray(scanPos, scanDir), distance + 0.05f);

				distance = 0f;

				scanPos = point;
				prevInterval = time;
			}

			ln = i;

			_arcs[ind].SetSegment(i - 1, prevPos, (point - prevPos).normalized, prevPointTime);

			prevPos = point;
			
			movePoint.end = point;
			movePoint.endTime = startTime + time;

			// Holds this step's length, which becomes the last SetSegment argument of the next
			// step.
			prevPointTime = d;
		}

		_arcs[ind].ApplySegmentChanges(ln);

		return movePoint;
	}

	protected BulletMovePoint DrawNullArc (int ind, float startTime, ref Vector3 pos, ref Vector3 force) {
		BulletMovePoint movePoint = new BulletMovePoint();
		
		movePoint.start = pos;
		movePoint.startTime = startTime;
		movePoint.velocity = force;

		movePoint.end = pos;
		movePoint.endTime = startTime;

		movePoint.hit = default(RaycastHit);
		movePoint.terminate = true;

		_arcs[ind].SetSegment(0, Vector3.zero, Vector3.zero, 0f);
		// Leaves the slot with a single degenerate segment at the origin.
		_arcs[ind].ApplySegmentChanges(1);
		
		return movePoint;
	}

	protected void HighlightZombies (Ray r, float distance) {
		float dist = distance;

		// Walks the ray through at most 20 layer-8 hits, restarting 0.1 past each one and
		// shortening the remaining distance. Every zombie node of the bullet receives each hit.
		for (int i = 0; i < 20; i++) {
			if (dist <= 0f) {
				return;
			}

			RaycastHit hit;
			if (!Physics.Raycast(r, out hit, dist, (1 << 8))) {
				return;
			}

			for (int j = 0; j < _bullet.zombieNodes.Length; j++) {
				_bullet.zombieNodes[j].PathIntersect(_manager, hit);
			}

			dist -= hit.distance + 0.1f;
			r.origin = hit.point + r.direction * 0.1f;
		}
	}
}
