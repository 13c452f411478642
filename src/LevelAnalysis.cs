/*
 * Builds one LevelArea per settings area. Each area's bounds are framed on its first firing point,
 * using platforms with odds above 1 and the path's firing points for that area. The temporary grid
 * and bounds colliders are destroyed once analysis ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelAnalysis
{
	public LevelArea[] areas;
	
	[HideInInspector] public int areaDrawIndex = -1;
	[HideInInspector] public int firingPointDrawIndex;
	
	public LevelAnalysis(Transform t, LevelBaseSettings s, Grid grid, PlayerPath path)
	{
		List<BoxCollider> batches = grid.GenerateColliders(0, true);
		
		ScreenBounds bounds = new ScreenBounds(s, 0);

		Platform[] p = t.GetComponentsInChildren<Platform>();
		List<Platform> platforms = new List<Platform>(p.Length);
		
		for (int i = 0; i < p.Length; i++)
		{
			if (p[i].odds <= 1)
			{
				continue;
			}
			
			platforms.Add(p[i]);
		}

		areas = new LevelArea[s.areas];
		
		for (int i = 0; i < areas.Length; i++)
		{
			// For example, a segment width of 12 puts area 2's firing point at grid x 25, row 0.
			GridPoint firingPoint = new GridPoint((i * s.segmentWidth) + 1, 0);
			bounds.FrameFiringPoint(firingPoint);

			areas[i] = new LevelArea(s, platforms, bounds.bounds, path.GetFiringPointsList(i));
		}
		
		bounds.DestroyColliders();
		
		for (int i = 0; i < batches.Count; i++)
		{
			GameObject.DestroyImmediate(batches[i].gameObject);
		}
	}
	
	public bool Draw()
	{
		// Below zero, the default -1, drawing is off and the method returns false.
		if (areaDrawIndex < 0)
		{
			return false;
		}
		
		// Only the first permutation of the chosen area is drawn.
		areas[areaDrawIndex].permutations[0].firingPoints[firingPointDrawIndex].Draw(0f);
		
		return true;
	}
}
