/*
 * Serializable menu data: default friends, alternate level groups, goal images and snapshots of
 * theme and character settings.
 */
using UnityEngine;
using System;

[Serializable]
public class DefaultFriend
{
	public string name;
	public Sprite image;
	[HideInInspector][SerializeField] public int id = 0;
}

[Serializable]
public class AlternateLevelGroup
{
	public string name;
	public AlternateLevel[] levels;
}

[Serializable]
public class AlternateLevel
{
	public int replaceIndex;
	public LevelInfo level;
}

[Serializable]
public class GoalImage
{
	public const string imagesDirectory = "GoalImages/";
	public const string dyingLightSuffix = "_DL";
		
	[SerializeField][HideInInspector] protected string _imageName;

	public GoalImage(string name)
	{
		_imageName = name;
	}

	public Sprite sprite
	{
		get
		{
			string imageName = _imageName;
			// While playing with the reskin active, the suffixed image is tried first, and the
			// base name is used if it is missing.
			if (Application.isPlaying && DyingLightReskin.isActive)
			{
				imageName += dyingLightSuffix;
			}

			Sprite sprite = Resources.Load<Sprite>(imagesDirectory + imageName);
			if (sprite != null)
			{
				return sprite;
			}
			else
			{
				return Resources.Load<Sprite>(imagesDirectory + _imageName);
			}
		}
	}
}

[Serializable]
public class ThemeMenuSettings
{
	public string name;
	public string backgroundName;
	public string backgroundParallaxName;

	public ThemeMenuSettings(ThemeSettings settings)
	{
		name = settings.name;
		// Stores only texture names taken from the background material's main and "_Parallax"
		// textures, so menus can load them later by name.
		Material mat = settings.GetBackgroundMaterial();
		backgroundName = mat.mainTexture.name;
		backgroundParallaxName = mat.GetTexture("_Parallax").name;
	}
}

[Serializable]
public class CharacterMenuSettings
{
	public string name;
	public Sprite weaponSprite;

	public CharacterMenuSettings(Character character)
	{
		name = character.name;
		weaponSprite = character.weaponSprite;
	}
}
