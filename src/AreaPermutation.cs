/*
 * Builds a named set of firing points, one for each index in the given list, each made with a
 * fixed value of 10 from either spawn data or base settings.
 */
using System.Collections.Generic;

public class AreaPermutation
{
	public string name;
	
	public FiringPoint[] firingPoints;

	public AreaPermutation(string n, LevelSpawns spawns, List<int> fPs)
	{
		name = n;

		// The array length follows the index list, so an empty list gives an empty array.
		firingPoints = new FiringPoint[fPs.Count];
		
		for (int j = 0; j < firingPoints.Length; j++)
		{
			firingPoints[j] = new FiringPoint(spawns, 10, fPs[j]);
		}
	}
	
	public AreaPermutation(string n, LevelBaseSettings s , List<int> fPs)
	{
		name = n;
		
		firingPoints = new FiringPoint[fPs.Count];
		
		for (int j = 0; j < firingPoints.Length; j++)
		{
			firingPoints[j] = new FiringPoint(s, 10, fPs[j]);
		}
	}
}
