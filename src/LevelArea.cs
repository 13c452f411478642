/*
 * Keeps a level area's screen bounds and its permutations. The constructor adds one permutation,
 * built from the base settings and the firing point indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelArea
{
	public List<AreaPermutation> permutations;
	
	public Bounds screenBounds;

	public LevelArea(LevelBaseSettings s, List<Platform> plats, Bounds bounds, List<int> firingPoints)
	{
		screenBounds = bounds;
		
		// There is one permutation for now, and every permutation key is empty.
		permutations = new List<AreaPermutation>(1);
		
		AddPermutation(s, firingPoints);
	}
	
	/// <summary>
	/// Appends a permutation built from spawn data. Like the other overload, it needs the
	/// permutations list to exist first.
	/// </summary>
	protected void AddPermutation(LevelSpawns spawns, List<int> fPs)
	{
		string key = string.Empty;
		permutations.Add(new AreaPermutation(key, spawns, fPs));
	}
	
	protected void AddPermutation(LevelBaseSettings s, List<int> fPs)
	{
		string key = string.Empty;
		permutations.Add(new AreaPermutation(key, s, fPs));
	}
}
