/*
 * Moves a bullet under constant acceleration, first replaying the arcs that BulletPathDrawerForce
 * recorded in d.points and then, once it leaves them, stepping its velocity each frame. MoveBullet
 * picks the mode from the caller's offPath flag, which MoveOnPath sets once the recorded path
 * stops matching the bullet's hits. The caller keeps f, flightTime and offPath between frames
 * through ref. A true return marks a bounce this frame, with the hit in h.
 */
using UnityEngine;

public class BulletMoveSettingsForce : BulletMoveSettings {
    public float velocity;
	public float range;

	public Vector3 acceleration;

	public Material pathMaterial;

	/// <summary>
	/// Scales the reflected velocity at every bounce, on and off the path; 0.5 halves the speed.
	/// </summary>
	public float bounceMultiplier = 1f;
	
	public override Vector3 FireBullet (Transform t, Vector3 position, Vector3 dir) {
		t.position = position;
		t.right = dir;
		return dir * velocity;
	}

	public override bool MoveBullet (Transform t, BulletPathDrawer d, ref Vector3 f, ref float flightTime, ref bool offPath, out RaycastHit h) {
		if (!offPath) {
			return MoveOnPath(t, d, ref f, ref flightTime, ref offPath, out h);
		}

		return MoveOffPath(t, d, ref f, ref flightTime, ref offPath, out h);
	}

	public override BulletPathDrawer GetPathDrawer (Transform spawner, Bullet bullet, UIPointManager manager) {
		// The preview's speed range runs from velocity to velocity + range, and the drawer picks a
		// value within it from the aim distance.
		return new BulletPathDrawerForce(spawner, bullet, manager, pathMaterial, bounces, velocity, velocity + range, acceleration, bounceMultiplier, collisionMask, terminateMask);
	}

	protected bool MoveOnPath (Transform t, BulletPathDrawer d, ref Vector3 f, ref float flightTime, ref bool offPath, out RaycastHit h) {
		// Takes the first segment not yet finished; if flightTime is past all of them, index 0 is
		// kept.
		int currentIndex = 0;
		for (int i = 0; i < d.points.Length; i++) {
			if (flightTime < d.points[i].endTime) {
				currentIndex = i;
				break;
			}
		}

		flightTime += Time.deltaTime;

		// -1 means the advanced time is past every recorded segment.
		int newIndex = -1;
		for (int i = 0; i < d.points.Length; i++) {
			if (flightTime < d.points[i].endTime) {
				newIndex = i;
				break;
			}
		}

		Vector3 prevPos = t.position;

		// A change of segment means a recorded bounce point was reached. The bounce is only
		// replayed if the point is not terminal, its collider is in collisionMask, and a ray from
		// here to the recorded end, with 0.2 slack, still hits that collider; otherwise the bullet
		// leaves the path.
		if (currentIndex != newIndex) {
			// reached end of path, attempt to connect rest of path with first bounce

			if (d.points[currentIndex].terminate || d.points[currentIndex].hit.collider == null || (collisionMask.value & (1 << d.points[currentIndex].hit.collider.gameObject.layer)) == 0 || !d.points[currentIndex].hit.collider.Raycast(new Ray(prevPos, (d.points[currentIndex].end - prevPos).normalized), out h, Vector3.Distance(d.points[currentIndex].end, prevPos) + 0.2f)) {
				// only collider that the path ran into was the current one
				// turn off path
				// move like that

				offPath = true;
				return MoveOffPath(t, d, ref f, ref flightTime, ref offPath, out h);
			}
			
			// Snaps position and time to the recorded bounce so that the next segment starts
			// exactly where its arc began.
			h = d.points[currentIndex].hit;
			t.position = d.points[currentIndex].end;
			flightTime = d.points[currentIndex].endTime;

			// With no next segment, the end velocity v + a·(end − start) is reflected here and
			// free flight takes over.
			if (newIndex == -1) {
				offPath = true;
				f = Vector3.Reflect(d.points[currentIndex].velocity + acceleration * (d.points[currentIndex].endTime - d.points[currentIndex].startTime), h.normal) * bounceMultiplier;
			}
			else {
				f = d.points[newIndex].velocity;
			}

			return true;
		}

		Vector3 vel = d.points[newIndex].velocity;
		float time = flightTime - d.points[newIndex].startTime;
		// Closed form p = start + v·t + ½·a·t² in x and y; for example v = (10, 5), a = (0, −10)
		// and t = 0.5 give an offset of (5, 1.25).
		t.position = d.points[newIndex].start + new Vector3(vel.x * time + 0.5f * acceleration.x * time * time, vel.y * time + 0.5f * acceleration.y * time * time, 0f);

		Vector3 dir = (t.position - prevPos).normalized;
		t.right = dir;

		if (Physics.Raycast(prevPos, dir, out h, Vector3.Distance(t.position, prevPos), collisionMask.value)) {
			// flew off course
			// raycast encountered a wall
			// on bullet path, but some colider was in the way

			offPath = true;
			t.position = h.point;
			f = Vector3.Reflect(d.points[newIndex].velocity + acceleration * time, h.normal) * bounceMultiplier;
			return true;
		}

		f = d.points[newIndex].velocity + acceleration * time;
		return false;
	}

	protected bool MoveOffPath (Transform t, BulletPathDrawer d, ref Vector3 f, ref float flightTime, ref bool offPath, out RaycastHit h) {
		Vector3 prevPos = t.position;

		// Euler step: the position moves with the old f, and acceleration is only added after the
		// collision check.
		t.position += f * Time.deltaTime;

		Vector3 dir = (t.position - prevPos).normalized;
		t.right = dir;

		flightTime += Time.deltaTime;
		
		if (Physics.Raycast(prevPos, dir, out h, Vector3.Distance(t.position, prevPos), collisionMask.value)) {
			t.position = h.point;

			f = Vector3.Reflect(f, h.normal) * bounceMultiplier;
			return true;
		}

		f += acceleration * Time.deltaTime;
		return false;
	}
}
