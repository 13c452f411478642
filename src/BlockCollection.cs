/*
 * Stores a material and, for each GridSpaceOrientation, a set of meshes to choose from at random.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockOrientation
{
	public Mesh[] blocks;
	
	public Mesh randomBlock
	{
		get 
		{
			if(blocks.Length == 0)
				return null;
			
			// The integer Random.Range excludes its upper bound, so every index picked is valid.
			return blocks[UnityEngine.Random.Range(0, blocks.Length)]; 
		}
	}
}

[Serializable]
public class BlockCollection : ScriptableObject
{
	public Material material;
	public BlockOrientation[] orientations;
	
	public BlockOrientation this[GridSpaceOrientation o]
	{
		// The enum value cast to int is used directly as the array index.
		get { return orientations[(int)o]; }
	}
	
	public void CreateOrientations()
	{
		string[] names = Enum.GetNames(typeof(GridSpaceOrientation));
		// One slot per enum name; every slot stays null until it is assigned.
		orientations = new BlockOrientation[names.Length];
	}
}
