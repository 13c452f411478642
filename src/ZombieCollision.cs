/*
 * Forwards hits from a zombie's collider to its Zombie. Any non-trigger collider with a Rigidbody
 * that enters the trigger kills the zombie by force, and any LevelPhysicsObject on that body is
 * told.
 */
using UnityEngine;

public class ZombieCollision : MonoBehaviour {

	public Zombie zombie;

	void OnTriggerEnter(Collider c) {
		if(c.isTrigger) {
			return;
		}

		Rigidbody r = c.GetComponent<Rigidbody>();
		if(!r) {
			return;
		}

		// The body's velocity serves as the impact force.
		zombie.KillForce(c.transform.position, r.velocity);
		
		LevelPhysicsObject o = r.GetComponent<LevelPhysicsObject>();
		if(!o) {
			return;
		}

		o.OnKillZombie(zombie);
	}

	public void Kill(Vector3 p, Vector3 force) {
		zombie.Kill(p, force);
	}

	public void KillExpolosion(Vector3 p, float radius, float force) {
		zombie.KillExpolosion(p, radius, force);
	}

	public void Flame(Vector3 pos) {
		zombie.Flame(pos);
	}

}
