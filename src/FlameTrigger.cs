/*
 * Passes every trigger contact to the shared flame handling, ignoring nothing.
 */
using UnityEngine;

public class FlameTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider c)
	{		
		Flame.OnFlameCollision(transform.position, c);
	}
}
