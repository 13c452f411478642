/*
 * Each frame, moves the object along its local x axis with its rear edge held against the surface
 * below, turning 90 degrees at outer corners and at walls ahead; after it has moved distance, it
 * runs the base activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallCrawlerNode : ConstructNode 
{
	public float distance;
	public float _movedDistance;
	public float moveSpeed = 30.0f;
	
	
	protected override void OnActivated()
	{
		StartCoroutine(Crawl());
	}
	
	
	protected IEnumerator Crawl()
	{
		Transform t = transform;
		Vector3 halfLS = GetComponent<Collider>().bounds.extents;
		
		int layerMask = 1;
		
		while (true)
		{
			// A distance of zero or less never ends the crawl.
			if (distance > 0 && _movedDistance >= distance)
			{
				base.OnActivated();
				yield break;
			}
			
			yield return 0;
			
			float moveAmount = moveSpeed * Time.deltaTime;
			t.Translate(new Vector3(moveAmount, 0, 0), Space.Self);
			_movedDistance += moveAmount;
			
			// Bounds extents are world-sized, so dividing by localScale gives the rear edge in
			// local space.
			Ray ray = new Ray(t.TransformPoint(-halfLS.x / t.localScale.x, 0, 0), -t.up);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit, halfLS.y + 0.25f, layerMask))
			{
				Vector3 localOffset = t.position - t.TransformPoint(new Vector3(-halfLS.x / t.localScale.x, -halfLS.y / t.localScale.y, 0));
				t.position = hit.point + localOffset;
			}
			else
			{
				// No ground under the rear edge, so tip over the outer corner and step one full
				// width ahead.
				Vector3 e = t.eulerAngles; e.z -= 90;
				t.eulerAngles = e;
				
				t.position += t.right * halfLS.x*2;
				continue;
			}
			
			ray = new Ray(t.position, t.right);
			if (Physics.Raycast(ray, out hit, halfLS.x + 0.05f, layerMask))
			{
				Vector3 e = t.eulerAngles; e.z += 90;
				t.eulerAngles = e;
			}
		}
	}
}
