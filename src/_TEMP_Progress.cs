/*
 * Holds the game's saved state in static properties. Initialize creates one persistent GameObject,
 * which forwards frame updates to both energy systems and saves on pause or quit. Initialize loads
 * the save file and level directory and detects a first launch from a missing stored version. It
 * then builds the energy systems, currency items and punch card on the shared gold. FinishLevel
 * records a result, updates the score and energy, and saves. Save has each subsystem write into
 * the save file before the file itself is written.
 */
using UnityEngine;
using System;

/// <summary>
/// Result returned from FinishLevel: whether this was the first completion, and two attempt
/// counters.
/// </summary>
public struct LevelEndData
{
	public bool firstCompletion;
	public int attempts;
	public int foo95Attempts;
	
	public LevelEndData( bool fC, int a, int f95 )
	{
		firstCompletion = fC;
		attempts = a;
		foo95Attempts = f95;
	}
}

public class _TEMP_Progress : MonoBehaviour
{
	public const string saveFileName = "VersaillesQueen";
	public const string maxLevelKey = "maxLevelv1";
	public const string levelCompleteKey = "levelComplete_";
	public const string levelAttemptsKey = "levelAttempts_";
	public const string levelFoo90Key = "levelFoo90_";
	public const string levelFoo95Key = "levelFoo95_";
	public const string applicationVersionKey = "applicationVersion";
	public const string reviewBribeUsedKey = "reviewBribeUsed";
	
	public static EnergySystem energy { get; protected set; }
	public static EnergySystem gateEnergy { get; protected set; }
	public static PunchCard punchCard { get; protected set; }
	public static IncrementalCurrencyItem levelContinue { get; protected set; }
	public static CurrencyItem levelRewind { get; protected set; }
	public static CurrencyItem gateSkip { get; protected set; }
	public static SZ3SavedProgressData progress { get; protected set; }
	
	public static LevelsDirectory levelsDirectory { get; protected set; }
	
	protected static ObfuscatedFile _saveFile;
	
	public static bool reviewBribeUsed { get; protected set; }
	
	protected static _TEMP_Progress _instance;
	public static bool initialized { get { return (_instance != null); } }
	
	public static int lastSeenCurrentLevel { get; protected set; }
	
	public static bool firstLaunch { get; protected set; }
	
	private void Update()
	{
		energy.Update();
		gateEnergy.Update();
	}
	
	private void OnApplicationPause( bool paused )
	{
		if ( paused )
		{
			Save();
			SZ3Notifications.OnExit();
		}
		else
		{
			SZ3Notifications.OnResume();
		}
	}
	
	private void OnApplicationQuit()
	{
		Save();
		SZ3Notifications.OnExit();
	}
	
	public static void Initialize()
	{
		// Repeat calls return early, so only one instance and one save file are created.
		if ( _instance != null )
			return;
		
		GameObject go = new GameObject( "_TEMP_Progress" );
		_instance = go.AddComponent<_TEMP_Progress>();
		// Kept across scene loads so Update and the pause and quit handlers keep running.
		DontDestroyOnLoad( go );
		
		_saveFile = new ObfuscatedFile( saveFileName );
		levelsDirectory = LevelsDirectory.LoadDirectory();
		
		// The -1 default means no version was stored, which marks a first launch; version is then
		// set to the current one, so the upgrade step below does not run.
		float version = _saveFile.GetFloat( applicationVersionKey, -1.0f );
		firstLaunch = false;
		if ( version < 0.0f )
		{
			firstLaunch = true;
			version = levelsDirectory.version;
		}
		
		// The current version is stored at once, so the next launch compares against it.
		_saveFile.SetFloat( applicationVersionKey, levelsDirectory.version );
		levelsDirectory.Load( _saveFile, firstLaunch );
		
		progress = new SZ3SavedProgressData( version < 0.405f ); // Version 0.405 is the only version that uses the old round robin update style for levels
		energy = new EnergySystem( _saveFile, "energy", 5, 1800, progress.gold, 9, "Energy" );
		gateEnergy = new EnergySystem( _saveFile, "gateEnergy", 1, 86400, null, 0, "Time until next test level" );
		levelContinue = new IncrementalCurrencyItem( progress.gold, 9, 3, "Continue" );
		levelRewind = new CurrencyItem( progress.gold, 6, "Rewind" );
		
		gateSkip = new CurrencyItem( progress.gold, 9, "Gate Skip" );
		
		punchCard = new PunchCard
		(
			new PunchCardReward[] { new PunchCardReward(progress.gold, 1),
									new PunchCardReward(progress.gold, 1),
									new PunchCardReward(progress.gold, 1),
									new PunchCardReward(progress.gold, 1),
									new PunchCardReward(progress.gold, 3) },
		    3600,
		    _saveFile, "punchCard" );
		
		reviewBribeUsed = _saveFile.GetBool( reviewBribeUsedKey, false );

		// Runs only when the stored version is older than the current one, and resets the review
		// reward so it can be claimed again.
		if ( levelsDirectory.version > version )
			OnNewAppVersionInstalled();
		
		// The level at startup counts as already seen.
		lastSeenCurrentLevel = progress.currentLevel;
		progress.onSyncSuccess += OnSyncSuccess;

		SZ3Notifications.OnResume();
	}
	
	public static void StartLevel( int level )
	{
		// Before Initialize, starting a level uses no energy.
		if ( _instance == null )
			return;
		
		energy.Use();
	}
	
	/// <summary>
	/// With currentLevel 5, level 4 counts as passed, and level 5 as played but not passed.
	/// </summary>
	public static bool GetLevelPassed( int level )
	{
		return progress.currentLevel > level;
	}
	
	public static bool GetLevelPlayed( int level )
	{
		return progress.currentLevel >= level;
	}
	
	public static LevelEndData FinishLevel( int level, int levelId, float levelCompletion, float fooCompletion, float score )
	{
		LevelEndData data = progress.FinishLevel( level, levelCompletion, fooCompletion );
		// Only a full completion, with both ratios at 1 or more, changes scores and energy.
		if ( fooCompletion >= 1.0f &&
			 levelCompletion >= 1.0f )
		{
			// When progress.currentGateLevel is above zero, the run uses gate energy and gives
			// back one regular energy. Otherwise the new score is assigned first, then compared
			// with the old value, and sent through SZ3Dynamo only when the stored score ends up
			// higher.
			if ( progress.currentGateLevel <= 0 )
			{
				float oldScore = levelsDirectory.organizedLevels[levelId].score;
				levelsDirectory.organizedLevels[levelId].score = score;
				
				if ( levelsDirectory.organizedLevels[levelId].score > oldScore )
					SZ3Dynamo.SubmitPlayerData();
				
				// Levels with a negative index give no energy back.
				if ( level >= 0 )
					energy.Give();
			}
			else
			{
				gateEnergy.Use();
				energy.Give();
			}
		}
		
		// Every finish is saved, full completion or not.
		Save();
		return data;
	}

	public static void Save()
	{
		// Subsystems write their values into the save file first; _saveFile.Save then writes
		// everything at once.
		_saveFile.SetBool( reviewBribeUsedKey, reviewBribeUsed );

		energy.Save();
		gateEnergy.Save();
		levelsDirectory.Save();
		progress.Save();
		punchCard.Save();
		SZ3Facebook.Save();
		
		_saveFile.Save();
	}
	
	public static bool ReviewBribe()
	{
		// Can be claimed once until the next app version and only after level 4; it gives 3 gold
		// and saves at once.
		if ( reviewBribeUsed || progress.currentLevel <= 4 )
			return false;
		
		progress.gold.Give( 3 );
		reviewBribeUsed = true;
		
		Save();
		
		return true;
	}

	public static void OnSeenCurrentLevel()
	{
		lastSeenCurrentLevel = progress.currentLevel;
	}
	
	protected static void OnSyncSuccess( bool levelChanged )
	{
		// A sync that changed the level counts the new current level as seen.
		if ( levelChanged )
			lastSeenCurrentLevel = progress.currentLevel;
	}

	protected static void OnNewAppVersionInstalled()
	{
		reviewBribeUsed = false;
	}
	
	public static void addYXGold(string strcount)
	{
		Debug.Log("eldario: _TEMP_Progress addYXGold 11 strcount:" + strcount);
		int cout = 0;
		// Text that is not a whole number gives no gold; the parsed number is passed to Give
		// unchanged.
		if(int.TryParse(strcount, out cout))
		{
			Debug.Log("eldario: _TEMP_Progress addYXGold 22 adf value:" +cout);
			progress.gold.Give(cout);
		}
	}
}
