/*
 * Kills any zombie that collides with this object, passing the trap position and an upward vector
 * of 5.
 */
using UnityEngine;

public class ZombieTrap : MonoBehaviour 
{
	void OnCollisionEnter ( Collision c )
	{
		Zombie z = c.collider.GetComponent<Zombie> ();

		if ( !z ) {
			return;
		}

		z.Kill ( transform.position, Vector3.up * 5f );
	}
}
