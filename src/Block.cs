/*
 * Slides a physics block sideways when it is hit and uses its collisions to kill zombies. During a
 * Move the block is kinematic and its collider is a trigger, so OnTriggerEnter handles zombies met
 * while sliding and OnCollisionEnter handles them while the parent body moves vertically.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Block : MonoBehaviour
{
	public Rigidbody parentRigidbody;

	protected bool _moving;
	public int moveDistance = 1;
	
	private void OnCollisionEnter(Collision c)
	{
		// A contact counts only while the parent body's vertical speed is at least 0.1.
		if(Mathf.Abs(parentRigidbody.velocity.y) < 0.1f)
			return;

		ZombieCollision z = c.collider.GetComponent<ZombieCollision>();
		if(!z) return;
		
		z.Kill(c.contacts[0].point, GetComponent<Rigidbody>().velocity);
	}
	
	private void OnTriggerEnter(Collider c)
	{
		ZombieCollision z = c.GetComponent<Collider>().GetComponent<ZombieCollision>();
		if(!z) return;
		
		// The block slides into the zombie, so the push points from the block towards it.
		z.Kill(transform.position, new Vector3(c.transform.position.x < transform.position.x ? -moveDistance : moveDistance, 0, 0));
	}
	
	public void Hit(Vector3 point)
	{
		if(_moving)
			return;
		
		Vector3 localPoint = transform.InverseTransformPoint(point);
		// A hit on the left half pushes the block right, and a hit on the right half pushes it
		// left.
		int distaceMove = (localPoint.x < 0) ? moveDistance : -moveDistance;
		
		Vector3 p = transform.position;
		p.x = (localPoint.x < 0) ? GetComponent<Collider>().bounds.max.x - 0.1f : GetComponent<Collider>().bounds.min.x + 0.1f;
		
		Ray ray = new Ray(p, new Vector3((distaceMove > 0) ? 1 : -1, 0, 0));
		
		RaycastHit hit;
		
		// The ray starts 0.1 inside the leading face and checks layer 0 only; an obstacle 0.7 away
		// floors the move to 0, which cancels it.
		if(Physics.Raycast(ray, out hit, Mathf.Abs(distaceMove), 1))
		{
			distaceMove = (distaceMove > 0) ? Mathf.FloorToInt(hit.distance) : -Mathf.FloorToInt(hit.distance);
		}
		
		if(distaceMove == 0)
			return;
		
		StartCoroutine(Move(distaceMove));
	}
	
	protected IEnumerator Move(int distance)
	{
		_moving = true;
		Transform t = transform;
		
		Vector3 prevPosition = t.position;
		Vector3 p = t.position + new Vector3(distance, 0, 0);
		
		float dur = Mathf.Abs(distance) * 0.25f;
		float ends = Time.time + dur;
		
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Collider>().isTrigger = true;
		
		while(Time.time < ends)
		{
			// t1 falls from 1 to 0 and is squared, so the block starts fast and eases into p; each
			// unit of distance takes 0.25 seconds.
			float t1 = (ends - Time.time) / dur;
			t.position = Vector3.Lerp(p, prevPosition, t1 * t1);
			yield return 0;
		}
		
		
		t.position = p;
		
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Collider>().isTrigger = false;
		GetComponent<Rigidbody>().WakeUp();

		_moving = false;
	}
}
