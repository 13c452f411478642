/*
 * Holds several game-side helpers used around the menu scene. LevelSpawns stores a level's spawn
 * cells as grid indices, bucketed into fixed-width column segments. It can edit, move, draw,
 * binary-serialize and re-segment them. LootCrateManager keeps a points total and a cooldown in
 * PlayerPrefs and hands out a timed crate once both allow it. MaterialFader drives one float
 * property on several materials down toward zero over time. Menu runs the menu scene: the title
 * screen, map scrolling, music and theme switching, the back button, and starting the game scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelSpawns
{
	/// <summary>
	/// One column segment's spawn cells, held as grid indices for the whole level grid rather than
	/// local to the segment.
	/// </summary>
	[System.Serializable]
	protected class LevelSpawnSegment
	{
		public System.Collections.Generic.List<int> indices;
		public System.Collections.Generic.List<SpawnMarker> markers;
		
		public LevelSpawnSegment()
		{
			indices = new System.Collections.Generic.List<int>(30);
		}

		/// <summary>
		/// Reads the layout that Serialize writes: a 16-bit count, then that many 16-bit indices,
		/// kept in stored order.
		/// </summary>
		public LevelSpawnSegment(System.IO.BinaryReader reader)
		{
			int count = reader.ReadUInt16();
			indices = new System.Collections.Generic.List<int>(count);
			for(int i = 0; i < count; i++)
				indices.Add(reader.ReadUInt16());
		}
		
		/// <summary>
		/// True means the index is a spawn. Setting true adds it at most once and keeps the list
		/// sorted; setting false removes it if present.
		/// </summary>
		public bool this[int i]
		{
			get { return indices.Contains(i); }
			set
			{
				if(value) AddIndex(i);
				else RemoveIndex(i);
			}
		}
		
		public void AddIndex(int ind)
		{
			if(indices.Contains(ind)) return;
			indices.Add(ind);
			indices.Sort();
		}
		
		public void RemoveIndex(int ind)
		{
			int index = indices.IndexOf(ind);
			if(index < 0) return;
			indices.RemoveAt(index);
		}
		
		/// <summary>
		/// For each spawn it takes the highest leastBounceWeights value over the spawn cell and the
		/// two cells above it (y, y+1, y+2). Cells whose index comes back negative are skipped, so
		/// a spawn with no valid cell yields 0. The result is ordered like indices.
		/// </summary>
		public float[] FiringPointWeights(FiringPoint f)
		{
			System.Collections.Generic.List<float> result = new System.Collections.Generic.List<float>(indices.Count);
			foreach(int i in indices)
			{
				GridPoint point = GridUtils.IndexToPoint(f.width, f.height, i);
				float maxWeight = 0;
				for(int j = 0; j < 3; j++)
				{
					int index = GridUtils.PointToIndex(f.width, f.height, point);
					if(index < 0) continue;
					maxWeight = Mathf.Max(maxWeight, f.leastBounceWeights[index]);
					point.y = point.y + 1; //  Padding
				}
				result.Add(maxWeight);
			}
			return result.ToArray();
		}
		
		/// <summary>
		/// Uses whatever Gizmos.color the caller set and changes only its alpha. Each spawn gets an
		/// opaque wire sphere plus a quarter-alpha solid sphere with a radius of half a cell.
		/// </summary>
		public void Draw(int w, int h, int s)
		{
			Color col = Gizmos.color;
			float radius = 0.5f * s;
			for(int i = 0; i < indices.Count; i++)
			{
				Vector3 p = GridUtils.PositionAtIndex(w, h, indices[i], s);
				col.a = 1;
				Gizmos.color = col;
				Gizmos.DrawWireSphere(p, radius);
				col.a = 0.25f;
				Gizmos.color = col;
				Gizmos.DrawSphere(p, radius);
			}
		}
		
		/// <summary>
		/// Replaces the markers list with one new instance per spawn. Each marker sits half a cell
		/// below the cell position.
		/// </summary>
		public void CreateMarkers(SpawnMarker m, int w, int h, int s)
		{
			markers = new System.Collections.Generic.List<SpawnMarker>(indices.Count);
			for(int i = 0; i < indices.Count; i++)
			{
				Vector3 p = GridUtils.PositionAtIndex(w, h, indices[i], s);
				p -= new Vector3(0, 0.5f * s, 0);
				markers.Add(GameObject.Instantiate(m, p, Quaternion.identity));
			}
		}
		
		/// <summary>
		/// Counts and indices are written as 16 bits, so they must be below 65536 to read back
		/// unchanged.
		/// </summary>
		public void Serialize(System.IO.BinaryWriter writer)
		{
			writer.Write((ushort)indices.Count);
			for(int i = 0; i < indices.Count; i++)
				writer.Write((ushort)indices[i]);
		}
	}
	
	/// <summary>
	/// One entry per segment. Segment n covers grid columns n*segmentWidth up to
	/// (n+1)*segmentWidth-1.
	/// </summary>
	[SerializeField, HideInInspector] protected LevelSpawnSegment[] _segments;
	[SerializeField, HideInInspector] protected LevelBaseSettings _settings;
	public Color drawColor = Color.green;
	
	public LevelSpawns(LevelBaseSettings s)
	{
		_settings = s;
		_segments = new LevelSpawnSegment[s.segments];
		for(int i = 0; i < _segments.Length; i++)
		   _segments[i] = new LevelSpawnSegment();
	}
	
	/// <summary>
	/// Mirrors Serialize: settings name, colour, an 8-bit segment count, then each segment.
	/// </summary>
	public LevelSpawns(System.IO.BinaryReader reader)
	{
		_settings = LevelBaseSettings.LoadSettings(reader.ReadString());
		drawColor = SerializationUtils.DeserializeColor(reader);
		_segments = new LevelSpawnSegment[reader.ReadByte()];
		for(int i = 0; i < _segments.Length; i++)
			_segments[i] = new LevelSpawnSegment(reader);
	}
	
	public int width { get { return _settings.width; } }
	public int height { get { return _settings.height; } }
	public int segmentWidth { get { return _settings.segmentWidth; } }
	public int scale { get { return _settings.scale; } }
	public int spawnCount
	{
		get
		{
			int ret = 0;
			for(int i = 0; i < _segments.Length; i++)
				ret += _segments[i].indices.Count;
			return ret;
		}
	}
	public int segmentCount { get { return _segments.Length; } }
	
	/// <summary>
	/// Null is ignored. When the segment count or width changes, every spawn is converted to a
	/// point using the old width and height. The segments are then rebuilt empty and each point is
	/// re-added through this[GridPoint] under the new settings, so points past the last new segment
	/// are dropped.
	/// </summary>
	public LevelBaseSettings settings
	{
		get { return _settings; }
		set
		{
			if(value == null)
				return;
			LevelBaseSettings oldSettings = _settings;
			_settings = value;
			int prevSegments = oldSettings == null ? 0 : oldSettings.segments;
			int prevSegWidth = oldSettings == null ? 0 : oldSettings.segmentWidth;
			
			if(prevSegments == _settings.segments && prevSegWidth == _settings.segmentWidth)
				return;
			
			LevelSpawnSegment[] newSegments = new LevelSpawnSegment[settings.segments];
			for(int i = 0; i < newSegments.Length; i++)
				newSegments[i] = new LevelSpawnSegment();
			
			System.Collections.Generic.List<GridPoint> previous = new System.Collections.Generic.List<GridPoint>(100);
			for(int i = 0; i < _segments.Length; i++)
				foreach(int j in _segments[i].indices)
					previous.Add(GridUtils.IndexToPoint(oldSettings.width, oldSettings.height, j));
			
			_segments = newSegments;
			
			for(int i = 0; i < previous.Count; i++)
				this[previous[i]] = true;
		}
	}
	
	/// <summary>
	/// Finds the segment from the point's column, then tests or sets the point's whole-grid index.
	/// Points beyond the last segment read false and ignore writes.
	/// </summary>
	public bool this[GridPoint p]
	{
		get
		{
			LevelSpawnSegment seg = GetSegmentAtPoint(p);
			if(seg == null) return false;
			return seg[GridUtils.PointToIndex(_settings.width, _settings.height, p)];
		}
		set
		{
			LevelSpawnSegment seg = GetSegmentAtPoint(p);
			if(seg == null) return;
			seg[GridUtils.PointToIndex(_settings.width, _settings.height, p)] = value;
		}
	}
	
	public bool this[int i]
	{
		get
		{
			LevelSpawnSegment seg = GetSegmentAtPoint(GridUtils.IndexToPoint(_settings.width, _settings.height, i));
			if(seg == null) return false;
			return seg[i];
		}
		set
		{
			LevelSpawnSegment seg = GetSegmentAtPoint(GridUtils.IndexToPoint(_settings.width, _settings.height, i));
			if(seg == null) return;
			seg[i] = value;
		}
	}
	
	/// <summary>
	/// Segments past the end count as 0.
	/// </summary>
	public int SegmentSpawnCount(int segment)
	{
		if(segment >= _segments.Length)
			return 0;
		return _segments[segment].indices.Count;
	}
	
	/// <summary>
	/// Needs three consecutive segments from startSegment. With 5 segments, start 2 uses 2, 3 and
	/// 4, while start 3 gives null.
	/// </summary>
	public FiringPointWeights CalculateFiringPointWeights(FiringPoint f, int startSegment)
	{
		if(startSegment < 0) return null;
		if(startSegment + 2 >= _segments.Length) return null;
		return new FiringPointWeights(
			_segments[startSegment].FiringPointWeights(f),
		    _segments[startSegment + 1].FiringPointWeights(f),
		    _segments[startSegment + 2].FiringPointWeights(f));
	}

	public System.Collections.Generic.List<int> SegmentIndices(int ind)
	{
		if(ind >= _segments.Length) return null;
		return _segments[ind].indices;
	}

	public System.Collections.Generic.List<SpawnMarker> SegmentMarkers(int ind)
	{
		if(ind >= _segments.Length) return null;
		return _segments[ind].markers;
	}
	public void Draw()
	{
		if(_segments == null) return;
		Gizmos.color = drawColor;
		for(int i = 0; i < _segments.Length; i++)
			_segments[i].Draw(_settings.width, _settings.height, _settings.scale);
	}
	
	/// <summary>
	/// Both areas must be valid on the grid. The source is copied into a buffer, and cleared unless
	/// dupe, before anything is written, so overlapping source and destination areas still move
	/// correctly. Empty source cells are copied too, clearing the matching destination cells.
	/// </summary>
	public void MoveSelection(GridSelection selectedArea, GridSelection newArea, bool dupe)
	{
		if(!selectedArea.CheckValid(_settings.width, _settings.height))
			return;
		if(!newArea.CheckValid(_settings.width, _settings.height))
			return;
		int selW = selectedArea.width;
		int selH = selectedArea.height;
		bool[,] buffer = new bool[selW, selH];
		for(int i = 0; i < selW; i++)
		{
			for(int j = 0; j < selH; j++)
			{
				GridPoint p = new GridPoint(selectedArea.start.x + i, selectedArea.start.y + j);
				buffer[i, j] = this[p];
				if(!dupe) this[p] = false;
			}
		}
		for(int i = 0; i < selW; i++)
			for(int j = 0; j < selH; j++)
				this[new GridPoint(newArea.start.x + i, newArea.start.y + j)] = buffer[i, j];
	}
	
	public void CreateMarkers(SpawnMarker m)
	{
		for(int i = 0; i < _segments.Length; i++)
			_segments[i].CreateMarkers(m, _settings.width, _settings.height, _settings.scale);
	}
	
	/// <summary>
	/// Segment count is written as one byte, so it must stay below 256.
	/// </summary>
	public void Serialize(System.IO.BinaryWriter writer)
	{
		writer.Write(_settings.name);
		SerializationUtils.SerializeColor(writer, drawColor);
		writer.Write((byte)_segments.Length);
		for(int i = 0; i < _segments.Length; i++)
			_segments[i].Serialize(writer);
	}
	
	/// <summary>
	/// Drops the listed segments and shifts each kept segment left by the width of the removed ones
	/// before it. Example with width 10 and segment 1 removed: segment 2 has i=2 and length=1, so
	/// its offset is 10 and x=25 becomes 15. Kept segment objects are reused and their indices
	/// rewritten in place. s.segments must be at least the number of kept segments.
	/// </summary>
	public void RemoveSections(LevelBaseSettings s, int[] sections)
	{
		LevelSpawnSegment[] newSegments = new LevelSpawnSegment[s.segments];
		int length = 0;
		for(int i = 0; i < _segments.Length; i++)
		{
			if(System.Array.IndexOf(sections, i) >= 0) continue;
			LevelSpawnSegment seg = _segments[i];
			newSegments[length] = seg;
			int offset = (i - length) * s.segmentWidth;
			for(int j = 0; j < seg.indices.Count; j++)
			{
				GridPoint p = GridUtils.IndexToPoint(_settings.width, _settings.height, seg.indices[j]);
				p.x -= offset;
				seg.indices[j] = GridUtils.PointToIndex(s.width, s.height, p);
			}
			length++;
		}
		_settings = s;
		_segments = newSegments;
	}
	
	/// <summary>
	/// Integer division picks the segment, e.g. x=23 with segmentWidth 10 gives segment 2. Returns
	/// null past the last segment.
	/// </summary>
	protected LevelSpawnSegment GetSegmentAtPoint(GridPoint p)
	{
		int ind = p.x / _settings.segmentWidth;
		if(ind >= _segments.Length)
			return null;
		return _segments[ind];
	}
}

/// <summary>
/// A crate offered until expirationTime; after that timeRemaining goes negative.
/// </summary>
public class LootCrate
{
	public StoreItem item { get; protected set; }
	public DateTime expirationTime { get; protected set; }
	
	public bool expired { get { return DateTime.UtcNow > expirationTime; } }
	public TimeSpan timeRemaining { get { return expirationTime - DateTime.UtcNow; } }
	
	public LootCrate(StoreItem item, DateTime expirationTime)
	{
		this.item = item;
		this.expirationTime = expirationTime;
	}
}

/// <summary>
/// Point and cooldown values live in PlayerPrefs under the keys below, stored as strings or ints.
/// </summary>
public static class LootCrateManager
{
	public const int lootCrateDuration = 60 * 60; // 1 Hour in seconds
	public const int nextCrateCooldown = 60 * 60 * 24; // 1 Day in seconds
	public const int lootCrateRequiredPoints = 10;
	public const int winLevelPoints = 2;
	public const int winChallengePoints = 1;
	public const int loseLevelPoints = 2;
	
	public const string lootCrateTimeKey = "lootCrateTime";
	public const string nextCrateTimeKey = "nextCrateTime";
	public const string cratePointsKey = "cratePoints";
	
	public static bool lootCrateEnabled = false;

	static LootCrate _currentCrate = null;
	
	/// <summary>
	/// Defaults make a first run able to drop a crate immediately (next time is now) while holding
	/// none (crate time is a day ago). A saved crate is restored only if its expiry is still in the
	/// future. Buying the crate clears it through CollectCrate.
	/// </summary>
	static LootCrateManager()
	{
		nextCrateTime = DateTime.Parse(PlayerPrefs.GetString(nextCrateTimeKey, DateTime.UtcNow.ToString()));
		cratePoints = PlayerPrefs.GetInt(cratePointsKey, 0);
		
		DateTime crateTime = DateTime.Parse(PlayerPrefs.GetString(lootCrateTimeKey, DateTime.UtcNow.AddDays(-1).ToString()));
		if(crateTime > DateTime.UtcNow)
			_currentCrate = GetCrate(crateTime);
		
		SZ3IAP.lootCrate.onPurchased += CollectCrate;
	}
	
	public static int cratePoints { get; private set; }
	public static DateTime nextCrateTime { get; private set; }
	
	/// <summary>
	/// Expiry is checked lazily: an expired crate is forgotten the first time it is read here.
	/// </summary>
	public static LootCrate currentCrate
	{
		get
		{
			if(_currentCrate == null) return null;
			if(_currentCrate.expired)
			{
				_currentCrate = null;
			}
			return _currentCrate;
		}
	}
	
	public static LootCrate DropLevelWinCrate() { return DropCrate(winLevelPoints); }
	public static LootCrate DropChallengeWinCrate() { return DropCrate(winChallengePoints); }
	public static LootCrate DropLevelLoseCrate() { return DropCrate(loseLevelPoints); }
	/// <summary>
	/// Points are added and saved whenever crates are enabled, even if no crate results. A crate
	/// drops only with none held, the purchase available, at least 10 points and the cooldown
	/// passed. Example: 9 points plus a level win (2) makes 11, so a crate lasting one hour drops,
	/// points reset to 0 and the next drop waits 24 hours.
	/// </summary>
	public static LootCrate DropCrate(int points)
	{
		if(!lootCrateEnabled)
			return null;
		
		cratePoints += points;
		PlayerPrefs.SetInt(cratePointsKey, cratePoints);
		if(currentCrate != null)
			return null;  //  No dropping if you have one
		if(!SZ3IAP.lootCrate.available)
			return null;
		if(cratePoints < lootCrateRequiredPoints)
			return null;
		if(DateTime.UtcNow < nextCrateTime)
			return null;
		
		nextCrateTime = DateTime.UtcNow.AddSeconds(nextCrateCooldown);
		cratePoints = 0;
		
		_currentCrate = GetCrate(DateTime.UtcNow.AddSeconds(LootCrateManager.lootCrateDuration));
		
		PlayerPrefs.SetString(nextCrateTimeKey, nextCrateTime.ToString());
		PlayerPrefs.SetInt(cratePointsKey, cratePoints);
		PlayerPrefs.SetString(lootCrateTimeKey, currentCrate.expirationTime.ToString());
		
		return currentCrate;
	}
	
	/// <summary>
	/// Saves an expiry one second in the past so a restart does not restore the bought crate.
	/// </summary>
	static void CollectCrate()
	{
		_currentCrate = null;
		DateTime expireNow = DateTime.UtcNow.AddSeconds(-1);
		PlayerPrefs.SetString(lootCrateTimeKey, expireNow.ToString());
	}
	
	static LootCrate GetCrate(DateTime expirationTime)
	{
		return new LootCrate(SZ3IAP.lootCrate, expirationTime);
	}
}

public class MaterialFader
{
	protected Material[] _materials;
	protected string _valueName;
	protected float _duration;
	protected float _value;
	
	public MaterialFader(Material[] mats, string valName, float duration)
	{
		_materials = mats;
		_valueName = valName;
		_duration = duration;
	}
	
	/// <summary>
	/// Moves the value down by deltaTime/duration each frame and clamps it to 0..1. With duration 2
	/// it goes from 1 to 0 in two seconds.
	/// </summary>
	public void Update()
	{
		_value -= 1 / _duration * Time.deltaTime;
		_value = Mathf.Clamp(_value, 0, 1);
		UpdateValue();
	}
	
	/// <summary>
	/// Not clamped here; the next Update clamps it.
	/// </summary>
	public void SetValue(float val)
	{
		_value = val;
		UpdateValue();
	}
	
	protected void UpdateValue()
	{
		for(int i = 0; i < _materials.Length; i++)
			_materials[i].SetFloat(_valueName, _value);
	}
}

/// <summary>
/// Menu scene controller; it listens to the back button only while the title screen is hidden.
/// </summary>
public class Menu : MonoBehaviour, IBackButtonListener
{
	public TweenVisible titleScreen;
	public GameObject playButton;
	public UIMap map;
	public UIScrollImageSwap scrollImageSwap;
	public AudioClip defaultMusic;
	public AudioClip dyingLightMusic;
	public AudioSource music;
	
	public string defaultMapDirectory;
	public string dyingLightMapDirectory;
	
	protected bool _wasMusicMuted = false;
	protected bool _fromLevel = false;
	protected bool _titleScreenHidden = false;
	
	/// <summary>
	/// Resets time scale in case a paused game left it at 0, and calls a static method on an
	/// Android Java class twice with placement keys.
	/// </summary>
	void Awake()
	{
		Time.timeScale = 1;
		music.ignoreListenerVolume = true;

		AndroidJavaClass SDKUtill = new AndroidJavaClass ("com.eldario.infa.u2jgame");
		SDKUtill.CallStatic ("showPosAds","intervalmainmenu","Menu Awake  intervalmainmenu");
		SDKUtill.CallStatic ("showPosAds","banneringame","Menu Awake  banneringame");
	}
	
	/// <summary>
	/// A level id of 0 or more means the scene was reached from a level. That path hides the title
	/// instantly, scrolls to the mapped level (or the current level when the mapping is negative)
	/// and checks the punch card. Otherwise the play button stays hidden until level data finishes
	/// updating; success and failure both re-enable it. The level id is then reset, static events
	/// are hooked, the theme is applied, and music starts after one frame.
	/// </summary>
	IEnumerator Start()
	{
		Input.multiTouchEnabled = false;
		if(LevelConfig.levelId >= 0)
		{
			_fromLevel = true;
			titleScreen.visible = false; //  Instantly go away
			UIPersistentElements.instance.FinishLoadScene(null);
			int reMapped = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId].index;
			if(reMapped < 0) reMapped = _TEMP_Progress.progress.currentLevel;
			map.ScrollTo(reMapped);
			CheckPunchCard();
			BackButtonRegister.instance.RegisterListener(this);
			SZ3Achievements.PromptAuthentication();
		}
		else
		{
			_fromLevel = false;
			playButton.SetActive(false);
			LevelUpdater.UpdateLevelData(OnLevelUpdated, OnLevelUpdated);
			map.ScrollTo(_TEMP_Progress.progress.currentLevel);
			if(!_TEMP_Progress.firstLaunch)
				SZ3Achievements.PromptAuthentication();
		}
		
		LevelConfig.levelId = -1;
		LevelConfig.reload = false;
		UIPersistentElements.instance.SetTopBarVisible(true);
		GRAds.onGameSoundToggled += ToggleMusic;
		SZ3Ads.onGameSoundToggled += ToggleMusic;
		DyingLightReskin.onActiveChanged += ToggleDyingLightMusic;
		DyingLightReskin.onActiveChanged += UpdateDyingLightMapImages;
		ToggleDyingLightMusic(DyingLightReskin.isActive);
		UpdateDyingLightMapImages(DyingLightReskin.isActive);
		yield return 10;
		music.Play();
	}
	
	/// <summary>
	/// Removes the static event handlers added in Start so they do not keep calling into a
	/// destroyed menu.
	/// </summary>
	void OnDestroy()
	{
		GRAds.onGameSoundToggled -= ToggleMusic;
		SZ3Ads.onGameSoundToggled -= ToggleMusic;
		DyingLightReskin.onActiveChanged -= ToggleDyingLightMusic;
		DyingLightReskin.onActiveChanged -= UpdateDyingLightMapImages;
		
		if(BackButtonRegister.instance)
			BackButtonRegister.instance.UnRegisterListener(this);
	}
	
	void OnApplicationPause(bool paused)
	{
		Debug.Log("eldario: Menu  OnApplicationPause sdsaf3e paused:"+paused);
		if(!paused)
			SZ3Facebook.CheckEnterFromRequest();
	}
	
	public void ShowLevelInfo(LevelInfo level)
	{
		Debug.Log("eldario: Menu  ShowLevelInfo df323");
		UIPersistentElements.instance.levelInfo.Show(level, level.goalImages, OnPlayClicked, null, true);
	}
	
	public void ShowGateInfo(GateInfo gate, int currentGateLevel)
	{
		Debug.Log("eldario: Menu  ShowGateInfo df33");
		UIPersistentElements.instance.gateInfo.Show(gate, currentGateLevel, OnPlayClicked, null, null, true);
	}
	
	public void ShowDailyLevels()
	{
		Debug.Log("eldario: Menu  ShowDailyLevels");
		UIPersistentElements.instance.dailyLevel.Show(null, null, OnPlayClicked, true);
	}
	
	public void UnlockAllLevels()
	{
		_TEMP_Progress.progress.UnlockAll();
		Application.LoadLevel("menu");
	}
	
	/// <summary>
	/// Runs after the title screen first hides. A pending punch-card reward takes precedence over
	/// ad startup, which happens only on a fresh launch.
	/// </summary>
	public void OnHideTitleScreen()
	{
		Debug.Log("eldario: Menu  OnHideTitleScreen sdf3");

		if(CheckPunchCard())
			return;
		
		if(!_fromLevel)
			SZ3Ads.Startup(); //  Only when leaving startup screen
	}
	
	/// <summary>
	/// Returns true when new punches were granted and the reward popup was shown.
	/// </summary>
	public bool CheckPunchCard()
	{
		int newPunches = ChurnReward.GiveReward();
		if(newPunches > 0)
		{
			UIPersistentElements.instance.churnReward.Show(newPunches);
			return true;
		}
		return false;
	}
	
	public void OnLevelUpdated()
	{
		playButton.SetActive(true);
	}
	
	/// <summary>
	/// On a first fresh launch, goes straight into the first level. Otherwise it hides the title
	/// and passes the OnHideTitleScreen callback only the first time, then calls a static method on
	/// an Android Java class with a placement key.
	/// </summary>
	public void OnHideTitleScreenClicked()
	{
		Debug.Log("eldario: Menu  OnHideTitleScreenClicked sdf33");
		
		if(_TEMP_Progress.firstLaunch && !_fromLevel)
		{
			LevelConfig.levelId = _TEMP_Progress.levelsDirectory.levels[0].levelId;
			OnPlayClicked();
			return;
		}
		
		BackButtonRegister.instance.RegisterListener(this);
		StartCoroutine(DelayedSetTheme());
		if(_titleScreenHidden)
			titleScreen.Hide();
		else
			titleScreen.Hide(OnHideTitleScreen);
		_titleScreenHidden = true;
		AndroidJavaClass SDKUtill1 = new AndroidJavaClass ("com.eldario.infa.u2jgame");
		SDKUtill1.CallStatic ("showPosAds","intervalstart","Menu OnPlayClicked  intervalstart");
	}
	
	/// <summary>
	/// Shows the title again; the next hide click registers the listener again.
	/// </summary>
	public void OnBackButtonClicked()
	{
		Debug.Log("eldario: Menu  OnBackButtonClicked d32");
		BackButtonRegister.instance.UnRegisterListener(this);
		titleScreen.Show();
	}
	
	protected void OnPlayClicked()
	{
		Debug.Log("eldario: Menu  OnPlayClicked d32");
		UIPersistentElements.instance.BeginLoadScene(DoLoadLevel);
	}
	
	protected void DoLoadLevel()
	{
		Application.LoadLevel("game");
	}
	
	/// <summary>
	/// Stores the mute state before forcing mute, and restores it when sound is turned back on.
	/// </summary>
	protected void ToggleMusic(bool on)
	{
		if(on)
		{
			music.mute = _wasMusicMuted;
		}
		else
		{
			_wasMusicMuted = music.mute;
			music.mute = true;
		}
	}
	
	protected void ToggleDyingLightMusic(bool active)
	{
		music.clip = active ? dyingLightMusic : defaultMusic;
		music.Play();
	}
	
	protected void UpdateDyingLightMapImages(bool active)
	{
		scrollImageSwap.imageDirectory = active ? dyingLightMapDirectory : defaultMapDirectory;
	}
	
	/// <summary>
	/// Waits one frame, shows the theme button only when a code is set, and reports the active
	/// theme.
	/// </summary>
	protected IEnumerator DelayedSetTheme()
	{
		yield return 0;
		UIPersistentElements.instance.dyingLightButton.SetActive(!string.IsNullOrEmpty(DyingLightReskin.currentCode));
		SZ3Analytics.ThemeChosenEvent(DyingLightReskin.isActive ? "Dying_Light" : "Classic");

	}
}
