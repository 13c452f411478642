using UnityEngine;

public class ParallaxSettings : ScriptableObject {
	
	/**
	 * the parallax objects
	 **/
	
	public Transform[] parallaxObjects;
	
	/**
	 * the minimum spacing between parallax items
	 **/
	
	public float minItemSpacing;
	
	/**
	 * the maximum spacing between parallax items
	 **/
	
	public float maxItemSpacing;
	
	/**
	 * the rate at which the layer scrolls
	 **/
	
	public float scrollRate;
	
	/**
	 * the z-position of the layer
	 **/
	
	public float zPosition;
	
	/**
	 * initialize the settings into a new gameobject set to the camera's position
	 **/
	
	public void CreateParallaxObject(Camera cam, LevelBaseSettings s) {
		Transform par = new GameObject("parallax").transform;
		
		//determine placement
		
		Vector3 cpos = new Vector3(
			s.physicalWidth * -0.5f - 5f,
			s.physicalHeight * -0.5f,
			this.zPosition);
		
		// The row spans the screen width plus 5 units of margin on each side, scaled by (1 -
		// scrollRate). With width 20 and rate 0.5: start -15, area -15 + 10 + 10 = 5.
		float area = cpos.x + s.physicalWidth * (1f - this.scrollRate) + 10f;
		
		cpos.x += Random.Range(this.minItemSpacing, this.maxItemSpacing);
		
		//create the objects
		int a;
		// The 100 cap ends the loop even if item widths and spacing never advance past area.
		for (a = 0; cpos.x < area && a < 100; a++) {
			int rand = Random.Range(0, this.parallaxObjects.Length);
			
			//create the object
			
			Transform nw = Transform.Instantiate(this.parallaxObjects[rand]);
			nw.parent = par;
			
			//correct position
			
			Bounds bds = nw.GetComponent<Renderer>().bounds;
			// Shifting by -min.x then +max.x places each item's left edge at the cursor and moves
			// the cursor to its right edge, assuming the renderer bounds are read at the origin
			// right after Instantiate.
			cpos.x -= bds.min.x;
			nw.localPosition = cpos;
			cpos.x += bds.max.x;
			
			cpos.x += Random.Range(this.minItemSpacing, this.maxItemSpacing);
		}
		
		//add the parallax script
		
		ParallaxObject po = par.gameObject.AddComponent<ParallaxObject>();
		
		po.Initialize(cam.transform, this.scrollRate);
	}
}
