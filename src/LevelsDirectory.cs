using UnityEngine;
using System.Collections.Generic;

/**
 * stores references to all of the groups, their assets, the order of the groups, and any other information
 * about the levels that we need access to.
 * 
 * also distinguishes the level groups; different levels can be available in different versions (this is why levels are saved into
 * the game as .bytes assets)
 **/

public class LevelsDirectory : ScriptableObject {
	
	/** 
	 * path that all level files are stored at
	 **/
	
	public const string levelFilesPath = "LevelData/";
	
	/**
	 * path that all prefabs are stored at
	 **/
	
	public const string prefabsPath = "Constructs/";
	
	/** 
	 * save file name for the scores
	 **/
	
	public const string levelScoresName = "levelScores";
	
	/**
	 * path of the level directory. this is the name of the file in the resources folder that Unity will load.
	 **/
	
	public const string levelDirectoryPath = "LevelData/LevelsDirectory";
	
	/**
	 * key for the level group 
	 **/
	
	public const string levelGroupKey = "levelGroup";

	[HideInInspector]
	[SerializeField]
	protected LevelInfo[] _levels;
	[HideInInspector]
	[SerializeField]
	protected LevelInfo[] _singleLevels;
	[HideInInspector]
	[SerializeField]
	protected GateInfo[] _gates;
	[HideInInspector]
	[SerializeField]
	protected DefaultFriend[] _defaultFriends;
	[HideInInspector]
	[SerializeField]
	protected Sprite _defaultUserImage;
	[SerializeField]
	protected float _version;
	[HideInInspector]
	[SerializeField]
	protected AlternateLevelGroup[] _alternateLevelGroups;
	[HideInInspector]
	[SerializeField]
	protected ThemeMenuSettings[] _themeMenuSettings;
	[HideInInspector]
	[SerializeField]
	protected CharacterMenuSettings[] _characterMenuSettings;

	/**
	 * load the level directory from the resources folder
	 **/
	
	public static LevelsDirectory LoadDirectory() {
		return Resources.Load(LevelsDirectory.levelDirectoryPath) as LevelsDirectory;
	}

	public LevelInfo[] levels {
		get {
			return this._levels;
		}
	}
	public LevelInfo[] singleLevels {
		get {
			return this._singleLevels;
		}
	}
	public GateInfo[] gates {
		get {
			return this._gates;
		}
	}
	public DefaultFriend[] defaultFriends {
		get {
			return this._defaultFriends;
		}
	}
	public Sprite defaultUserImage {
		get {
			return this._defaultUserImage;
		}
	}
	public float version {
		get {
			return this._version;
		}
	}

	public LevelScores scores {
		get;
		protected set;
	}
	public Dictionary<int, LevelInfo> organizedLevels {
		get;
		protected set;
	}
	public Dictionary<int, GateInfo> organizedGates {
		get;
		protected set;
	}
	public Dictionary<string, ThemeMenuSettings> organizedThemeMenuSettings {
		get;
		protected set;
	}
	public Dictionary<string, CharacterMenuSettings> organizedCharacterMenuSettings {
		get;
		protected set;
	}
	public string levelGroup {
		get;
		protected set;
	}

	public int stars {
		get {
			int total = 0;
			for (int i = 0; i < this.levels.Length; i++) {
				total += this.levels[i].stars;
			}
			for (int i = 0; i < this.singleLevels.Length; i++) {
				total += this.singleLevels[i].stars;
			}
			return total;
		}
	}

	/**
	 * fill the directory with its data.
	 **/
	
	public void Create(LevelInfo[] lvls, LevelInfo[] singleLvls, GateInfo[] gts, DefaultFriend[] frnds, AlternateLevelGroup[] alts, Sprite dI, float v,
	                   ThemeMenuSettings[] themeMenuSettings, CharacterMenuSettings[] characterMenuSettings) {
		this._levels = lvls;
		this._singleLevels = singleLvls;
		this._gates = gts;
		this._defaultFriends = frnds;
		this._alternateLevelGroups = alts;
		this._defaultUserImage = dI;
		this._version = v;
		this._themeMenuSettings = themeMenuSettings;
		this._characterMenuSettings = characterMenuSettings;
	}
	
	/**
	 * load a level into a level manager.
	 * this is used when you transition to a level editor
	 **/
	
	public void LoadLevel(LevelManager m, int id) {
		
		//validate id
		
		if (!this.organizedLevels.ContainsKey(id)) {
			Debug.LogWarning("Level id is does not exist!");
			return;
		}
		
		//load the level
		
		this.organizedLevels[id].Load(m);
	}
	
	/**
	 * save changes made.
	 **/
	
	public void Save() {
		//save the scores
		
		this.scores.Save();
	}
	
	/**
	 * load all data for this run.
	 * this also sets up the automatic mappings.
	 **/
	
	public void Load(ObfuscatedFile file, bool firstRun) {
		//load the level group up. assign all of the levels their general settings
		
		this.LoadLevelGroup(file, firstRun);
		
		// Capacity counts three levels per gate, since each gate adds level0, level1 and level2
		// below. Any repeated levelId across levels, single levels and gate levels makes Add throw
		// and stops the load partway.
		this.organizedLevels = new Dictionary<int, LevelInfo>(this._levels.Length + this._gates.Length * 3);
		this.organizedGates = new Dictionary<int, GateInfo>(this._gates.Length);
		// Scores are built from this.levels after LoadLevelGroup has swapped in alternate levels,
		// so they follow the chosen group.
		this.scores = new LevelScores(LevelsDirectory.levelScoresName, this.version, this.levels, this.singleLevels);
		this.organizedThemeMenuSettings = new Dictionary<string, ThemeMenuSettings>(this._themeMenuSettings.Length);
		this.organizedCharacterMenuSettings = new Dictionary<string, CharacterMenuSettings>(this._characterMenuSettings.Length);

		for (int i = 0; i < this._themeMenuSettings.Length; i++) {
			this.organizedThemeMenuSettings.Add(this._themeMenuSettings[i].name, this._themeMenuSettings[i]);
		}

		for (int i = 0; i < this._characterMenuSettings.Length; i++) {
			this.organizedCharacterMenuSettings.Add(this._characterMenuSettings[i].name, this._characterMenuSettings[i]);
		}

		for (int i = 0; i < this._levels.Length; i++) {
			// Single levels get index -1 below; only main levels get their array position.
			this._levels[i].OnDirectoryLoaded(i, this.scores, this.organizedThemeMenuSettings, this.organizedCharacterMenuSettings);

			this.organizedLevels.Add(this._levels[i].levelId, this._levels[i]);
		}
		for (int i = 0; i < this._singleLevels.Length; i++) {
			this._singleLevels[i].OnDirectoryLoaded(-1, this.scores, this.organizedThemeMenuSettings, this.organizedCharacterMenuSettings);

			this.organizedLevels.Add(this._singleLevels[i].levelId, this._singleLevels[i]);
		}
		for (int i = 0; i < this._gates.Length; i++) {
			this._gates[i].OnDirectoryLoaded(this.organizedThemeMenuSettings, this.organizedCharacterMenuSettings);

			this.organizedGates.Add(this._gates[i].level, this._gates[i]);
			this.organizedLevels.Add(this._gates[i].level0.levelId, this._gates[i].level0);
			this.organizedLevels.Add(this._gates[i].level1.levelId, this._gates[i].level1);
			this.organizedLevels.Add(this._gates[i].level2.levelId, this._gates[i].level2);
		}
	}
	
	/**
	 * load the level group. on the first run, the level group is determined and saved to the file for future runs.
	 **/
	
	protected void LoadLevelGroup(ObfuscatedFile file, bool firstRun) {
		// On a first run the fallback is null so a missing key falls through to a random pick;
		// later runs fall back to "Default" instead of rolling again.
		this.levelGroup = file.GetString(LevelsDirectory.levelGroupKey, firstRun ? null : "Default");
		//if this is the first run, the file may be blank. if that is the case, we need to set up the file with the level group.
		//it is chosen randomly.
		
		if (string.IsNullOrEmpty(this.levelGroup)) {
			this.levelGroup = this.ChooseLevelGroup();
			// The pick is written back so every later run keeps the same group.
			file.SetString(LevelsDirectory.levelGroupKey, this.levelGroup);
		}

		if (this.levelGroup == "Default") {
			return;
		}
		
		//determine the index from the group name provided.
		
		int index = -1;
		int i;
		for (i = 0; i < this._alternateLevelGroups.Length; i++) {
			if (this._alternateLevelGroups[i].name == this.levelGroup) {
				index = i;
				break;
			}
		}
		// A saved name that matches no alternate group drops to "Default" for this run, but the
		// file keeps the saved name.
		if (index == -1) {
			this.levelGroup = "Default";
			return;
		}
		
		AlternateLevelGroup alternate = this._alternateLevelGroups[index];
		for (i = 0; i < alternate.levels.Length; i++) {
			// This overwrites entries of the serialized _levels array itself; replaceIndex must
			// lie inside _levels or this throws.
			this._levels[alternate.levels[i].replaceIndex] = alternate.levels[i].level;
		}
	}
	
	/**
	 * chooses a level group randomly.
	 **/
	
	protected string ChooseLevelGroup() {
		// Integer Random.Range excludes the max, so with 3 alternates the roll is 0 to 3 and each
		// of the 4 outcomes, Default included, has a 1 in 4 chance.
		int roll = Random.Range(0, this._alternateLevelGroups.Length + 1);
		if (roll == 0) {
			return "Default";
		}
		roll--;
		
		return this._alternateLevelGroups[roll].name;
	}
}
