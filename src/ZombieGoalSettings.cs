/*
 * An asset holding a zombie goal's display data and the prefab it counts. It is loaded from
 * Resources under Goals, with the _DL suffix added while playing with DyingLightReskin active.
 */
using UnityEngine;

public class ZombieGoalSettings : ScriptableObject
{
	public const string goalsDirectory = "Goals/";
	public const string dyingLightSuffix = "_DL";
	
	public Zombie zombie;
	public string displayName;
	public Material image;
	public Sprite sprite;
	public Sprite largeSprite;
	public Color color;
	
	public static ZombieGoalSettings LoadSettings( string n )
	{
		string realName = n;
		if ( Application.isPlaying && DyingLightReskin.isActive )
			realName += dyingLightSuffix;
		
		return Resources.Load( goalsDirectory + realName ) as ZombieGoalSettings;
	}
	
	public bool CheckZombie( Zombie z )
	{
		// Matching compares names, not references, so two different objects with the same name
		// both match.
		return zombie.name == z.name;
	}
}
