/*
 * Describes levels and loads their content. GateInfo groups a level number with three LevelInfo
 * entries and passes the settings dictionaries to each of them. LevelInfo keeps serialized
 * metadata for one level: name, star thresholds, goal images, friend ids and menu settings names.
 * Its score, stars and menu properties work only after OnDirectoryLoaded has supplied the index,
 * the score store and the settings dictionaries. Load reads the level's binary resource, builds
 * its objects and hands them to a LevelManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GateInfo
{
	[HideInInspector][SerializeField] protected int _level;
	[HideInInspector][SerializeField] protected LevelInfo _level0;
	[HideInInspector][SerializeField] protected LevelInfo _level1;
	[HideInInspector][SerializeField] protected LevelInfo _level2;

	public GateInfo(int l, LevelInfo l0, LevelInfo l1, LevelInfo l2)
	{
		_level = l;
		_level0 = l0;
		_level1 = l1;
		_level2 = l2;
	}
	
	public int level { get { return _level; } }
	public LevelInfo level0 { get { return _level0; } }
	public LevelInfo level1 { get { return _level1; } }
	public LevelInfo level2 { get { return _level2; } }

	public void OnDirectoryLoaded(Dictionary<string, ThemeMenuSettings> themeMenuSettings, Dictionary<string, CharacterMenuSettings> characterMenuSettings)
	{
		// Gate levels get index -1 and no score store, so their score reads 0f, score writes are
		// ignored and stars is 0.
		_level0.OnDirectoryLoaded(-1, null, themeMenuSettings, characterMenuSettings);
		_level1.OnDirectoryLoaded(-1, null, themeMenuSettings, characterMenuSettings);
		_level2.OnDirectoryLoaded(-1, null, themeMenuSettings, characterMenuSettings);
	}
}

[Serializable]
public class LevelInfo
{
	public const string backgroundTexturesDirectory = "Backgrounds/";

	public string name;

	public float threeStarPercent = 0;
	public float twoStarPercent = 0;

	public GoalImage[] goalImages;

	// LevelDirectory
	public int index { get; protected set; }

	// LevelUpdater
	public int levelId = 0;
	/// <summary>
	/// Looked up again by levelId on every access, so it reflects whatever LevelUpdater currently
	/// holds.
	/// </summary>
	public LevelUpdateData updateData { get { return LevelUpdater.GetLevelData(levelId); } }
	[HideInInspector][SerializeField] protected int _buildVersion = 0;
	/// <summary>
	/// Takes the newer of the downloaded and built versions: build 3 with update 5 gives 5, and
	/// with no update data it gives the build version.
	/// </summary>
	public int version { get { return updateData != null ? Mathf.Max(updateData.version, _buildVersion) : _buildVersion; } }
	
	// LevelScores
	[SerializeField] [HideInInspector] protected int _oneStarFriendId;
	[HideInInspector][SerializeField] protected int _twoStarFriendId;
	[HideInInspector][SerializeField] protected int _threeStarFriendId;
	protected LevelScores _scores;
	/// <summary>
	/// A score of 1f is the one-star threshold. The setter does nothing until a score store has
	/// been attached.
	/// </summary>
	public float score { get { return _scores != null ? _scores[this] : 0f; } set { if (_scores == null) return; _scores[this] = value; } }
	public int stars { get { return GetStars(score); } }
	/// <summary>
	/// Needs a score strictly above 1f, while GetStars(1f) already returns 1.
	/// </summary>
	public bool finished { get { return score > 1f; } }
	
	// LevelMenu
	[SerializeField] [HideInInspector] protected string _themeMenuSettingsName;
	protected Dictionary<string, ThemeMenuSettings> _themeMenuSettings;
	public ThemeMenuSettings themeMenuSettings
	{
		get
		{
			// Prefers the name chosen by ThemeSettings and falls back to the stored name when that
			// name has no entry. The dictionary comes from OnDirectoryLoaded, so reading this
			// earlier dereferences null.
			string settingsName = ThemeSettings.GetAppropriateThemeName(_themeMenuSettingsName);
			
			if (_themeMenuSettings.ContainsKey(settingsName))
			{
				return _themeMenuSettings[settingsName];
			}
			else
			{
				return _themeMenuSettings[_themeMenuSettingsName];
			}
		}
	}

	[SerializeField] [HideInInspector] protected string _characterMenuSettingsName;
	protected Dictionary<string, CharacterMenuSettings> _characterMenuSettings;
	public CharacterMenuSettings characterMenuSettings
	{
		get
		{
			string settingsName = Character.GetAppropriateCharacterName(_characterMenuSettingsName);

			if (_characterMenuSettings.ContainsKey(settingsName))
			{
				return _characterMenuSettings[settingsName];
			}
			else
			{
				return _characterMenuSettings[_characterMenuSettingsName];
			}
		}
	}

	/// <summary>
	/// Loads from Resources on every access; the as-cast yields null if the asset is not a
	/// Texture2D.
	/// </summary>
	public Texture2D backgroundTexture { get { return Resources.Load(backgroundTexturesDirectory + themeMenuSettings.backgroundName) as Texture2D; } }
	public Texture2D parallaxTexture { get { return Resources.Load(backgroundTexturesDirectory + themeMenuSettings.backgroundParallaxName) as Texture2D; } }
	public Sprite weaponSprite { get { return characterMenuSettings.weaponSprite; } }

	public LevelInfo(string n, int id, int version, float threeStar, float twoStar, ZombieGoal[] z, LevelGoal[] l, DefaultFriend f0, DefaultFriend f1, DefaultFriend f2, string themeMenuSettingsName, string characterMenuSettingsName)
	{
		name = n;
		levelId = id;
		_buildVersion = version;

		threeStarPercent = threeStar;
		twoStarPercent = twoStar;

		// Zombie goals fill the first slots and level goals follow: 2 zombie and 3 level goals
		// give 5 images, with the level goals at 2 to 4.
		goalImages = new GoalImage[z.Length + l.Length];
		
		for (int i = 0; i < z.Length; i++)
		{
			goalImages[i] = new GoalImage(z[i].settings.largeSprite.name);
		}

		for (int i = 0; i < l.Length; i++)
		{
			goalImages[z.Length + i] = new GoalImage(l[i].settings.largeSprite.name);
		}

		// A missing friend leaves a negative id, which no friend with a non-negative id matches in
		// GetFriendScore.
		_oneStarFriendId = f0 == null ? -1 : f0.id;
		_twoStarFriendId = f1 == null ? -1 : f1.id;
		_threeStarFriendId = f2 == null ? -2 : f2.id;

		_themeMenuSettingsName = themeMenuSettingsName;
		_characterMenuSettingsName = characterMenuSettingsName;
	}

	// Can also call directly
	public void OnDirectoryLoaded(int ind, LevelScores s, Dictionary<string, ThemeMenuSettings> themeMenuSettings, Dictionary<string, CharacterMenuSettings> characterMenuSettings)
	{
		// The index set here is the key LevelScores uses when storing this level's score.
		index = ind;
		_scores = s;

		_themeMenuSettings = themeMenuSettings;
		_characterMenuSettings = characterMenuSettings;
	}

	public void Load(LevelManager m)
	{
		TextAsset a = Resources.Load("LevelData/" + name) as TextAsset;
		byte[] levelData = a.bytes;

		SaveableObject[] dataInstances = null;
		LevelData d;
		
		using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(levelData)))
		{
			// LevelData consumes the header from the stream first, and the update's difficulty
			// modifier is then applied on top of it.
			d = new LevelData(reader);
			UpdateLevelData(d);

			// Prefab table: a byte count (at most 255) followed by one resource name per prefab
			// under "Constructs/".
			int prefabCount = reader.ReadByte();
			SaveableObject[] loaded = new SaveableObject[prefabCount];

			for (int i = 0; i < prefabCount; i++)
			{
				loaded[i] = (Resources.Load("Constructs/" + reader.ReadString()) as GameObject).GetComponent<SaveableObject>();
			}

			// When the level has theme settings, every Wall prefab is swapped for the theme's wall
			// prefab before any instance is created.
			if (d.themeSettings)
			{
				for (int i = 0; i < loaded.Length; i++)
				{
					if (loaded[i] as Wall != null)
					{
						loaded[i] = d.themeSettings.wallPrefab;
					}
				}
			}

			// Each object record holds a prefab table index byte and a checksum byte, followed by
			// whatever DeserializeData reads for that object.
			int objectCount = reader.ReadUInt16();
			dataInstances = new SaveableObject[objectCount];

			for (int i = 0; i < objectCount; i++)
			{
				byte prefabIndex = reader.ReadByte();
				byte checksum = reader.ReadByte();
				SaveableObject obj = UnityEngine.Object.Instantiate(loaded[prefabIndex]);
				obj.DeserializeData(reader, checksum);
				PassthroughPlatform p = obj as PassthroughPlatform;
				if (p != null)
				{
					p.Smooth(d.grid);
				}
				dataInstances[i] = obj;
			}

			// Every object exists before any OnDeserialized call, so each one can resolve
			// references into the full array. OnPlay runs only after all links are resolved.
			for (int i = 0; i < dataInstances.Length; i++)
			{
				dataInstances[i].OnDeserialized(dataInstances);
			}

			for (int i = 0; i < dataInstances.Length; i++)
			{
				dataInstances[i].OnPlay();
			}
		}

		m.Initialize(name, version, index, levelId, d, dataInstances, 0, false);
	}

	public float GetFriendScore(DefaultFriend friend)
	{
		// An unset three-star threshold (below 1f) defaults to 1.25f, and an unset two-star
		// threshold to the midpoint of 1f and three-star. With both unset this gives 1.25 and
		// 1.125.
		float ts = threeStarPercent >= 1f ? threeStarPercent : 1.25f;
		float g = twoStarPercent >= 1f ? twoStarPercent : Mathf.Lerp(1f, ts, 0.5f);

		// Each configured friend scores exactly on its star threshold, so GetStars puts that
		// friend at 1, 2 or 3 stars.
		if (_oneStarFriendId == friend.id) return 1f;
		else if (_twoStarFriendId == friend.id) return g;
		else if (_threeStarFriendId == friend.id) return ts;
		else return 0f;
	}

	/// <summary>
	/// Uses the same thresholds as GetFriendScore: with defaults, 1.2 gives 2 stars and 0.9 gives
	/// 0.
	/// </summary>
	public int GetStars(float s)
	{
		float ts = threeStarPercent >= 1f ? threeStarPercent : 1.25f;
		float g = twoStarPercent >= 1f ? twoStarPercent : Mathf.Lerp(1f, ts, 0.5f);

		if (s >= ts) return 3;
		else if (s >= g) return 2;
		else if (s >= 1f) return 1;
		else return 0;
	}

	protected void UpdateLevelData(LevelData d)
	{
		LevelUpdateData u = updateData;

		if (u == null)
		{
			return;
		}

		// The modifier is applied only from update data newer than the build.
		if (u.version <= _buildVersion)
		{
			return;
		}

		d.spawnManager.difficultyModifier = u.difficultyModifier;
	}
}
