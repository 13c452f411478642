/*
 * An asset listing the zombie prefabs of one spawn collection. It is loaded by name from Resources
 * under SpawnSettings, with the _DL suffix added while playing with DyingLightReskin active.
 * GetSpawner pairs it with goals in a new ZombieCollectionSpawner.
 */
using UnityEngine;

public class ZombieCollection : ScriptableObject
{
	public const string collectionsDirectory = "SpawnSettings/";
	public const string dyingLightSuffix = "_DL";
	
	public Color displayColor;
	public Zombie[] zombies;
	
	public static ZombieCollection LoadCollection( string n )
	{
		string realName = n;
		if ( Application.isPlaying && DyingLightReskin.isActive )
			realName += dyingLightSuffix;
		
		Debug.Log(realName);
		// Resources.Load gives null for a missing path, and the as cast gives null for an asset of
		// another type.
		return Resources.Load( collectionsDirectory + realName ) as ZombieCollection;
	}
	
	public ZombieCollectionSpawner GetSpawner( ZombieGoal[] g )
	{
		return new ZombieCollectionSpawner( this, g );
	}
}
