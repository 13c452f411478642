/*
 * Player progress held in memory and persisted to a local file and a synced cloud file. The
 * abstract base reads and writes the shared fields by key through any SaveFile. The saved subclass
 * writes locally on each change and writes into the sync file before synchronizing. On sync
 * success it reloads from the synced values and rewrites the local copy. A sync conflict is merged
 * automatically when possible. Otherwise it is handed to listeners and stays pending until
 * ResolveSyncConflict lets the next conflict callback resolve with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SZ3ProgressData
{
    // keys
    public const string currentLevelKey = "currentLevel";
    public const string currentGateLevelKey = "currentGateLevel";
    public const string unlockedRewindKey = "unlockedRewind";
    public const string unlockedContinueKey = "unlockedContinue";
    public const string usedRefillKey = "usedRefill";
    public const string goldKey = "gold";
    public const string extraMovesPowerupKey = "extraMovesPowerup";
    public const string nukePowerupKey = "nukePowerup";
    public const string doublePowerupKey = "doublePowerup";
    public const string explosionHelperKey = "explosionHelper";
    public const string replaceHelperKey = "replaceHelper";
    public const string doubleHelperKey = "doubleHelper";
    public const string attemptsKey = "attempts";
    public const string foo95AttemptsKey = "foo95Attempts";
    public const string levelScoreKey = "levelScore_";
    public const string extraStarsKey = "extraStars";

    public int currentLevel { get; protected set; }
    public int currentGateLevel { get; protected set; }
    public bool unlockedRewind { get; protected set; }
    public bool unlockedContinue { get; protected set; }
    public bool usedRefill { get; protected set; }
    public int attempts { get; protected set; }
    public int foo95Attempts { get; protected set; }
    public Currency gold { get; protected set; }

    public virtual void CopyFrom(SZ3ProgressData data)
    {
        currentLevel = data.currentLevel;
        // The gate level is not copied; it is always reset to -1.
        currentGateLevel = -1;
        unlockedRewind = data.unlockedRewind;
        unlockedContinue = data.unlockedContinue;
        usedRefill = data.usedRefill;
        attempts = data.attempts;
        foo95Attempts = data.foo95Attempts;
        gold.CopyFrom(data.gold);
    }

    protected virtual void InitializeValues(SaveFile file)
    {
        currentLevel = file.GetInt(currentLevelKey, 0);
        // Never read from the file, so after any load the gate level is -1 even though SaveValues
        // writes it.
        currentGateLevel = -1;
        unlockedRewind = file.GetBool(unlockedRewindKey, false);
        unlockedContinue = file.GetBool(unlockedContinueKey, false);
        usedRefill = file.GetBool(usedRefillKey, false);
        // Created on first load with 50 as its default; later loads reload the same instance so
        // handlers on it, such as OnGoldChanged, stay attached.
        if (gold == null)
        {
            gold = new Currency(file, goldKey, 50, "Gold Bars");
        }
        else
        {
            gold.Reload(file);
        }
        attempts = file.GetInt(attemptsKey, 0);
        foo95Attempts = file.GetInt(foo95AttemptsKey, 0);
    }

    protected virtual void SaveValues(SaveFile file)
    {
        file.SetInt(currentLevelKey, currentLevel);
        file.SetInt(currentGateLevelKey, currentGateLevel);
        file.SetBool(unlockedRewindKey, unlockedRewind);
        file.SetBool(unlockedContinueKey, unlockedContinue);
        file.SetBool(usedRefillKey, usedRefill);
        file.SetInt(attemptsKey, attempts);
        file.SetInt(foo95AttemptsKey, foo95Attempts);
        gold.Save(file);
    }
}

/// <summary>
/// Concrete progress owned by the game, tying the local and sync files to level completion, gates,
/// unlocks and gold changes, and raising events for sync results.
/// </summary>
public class SZ3SavedProgressData : SZ3ProgressData
{
    // data set internally
    public event Action onSyncBegin;
    public event Action<bool> onSyncSuccess;
    public event Action onSyncFailure;
    public event Action<SZ3ConflictProgressData> onSyncConflict;
    public event Action onCurrentLevelChanged;

    public bool hasBeenSynced { get; protected set; }

    // files
    public const string fileName = "progress";
    protected ObfuscatedSyncFile _file;
    protected ObfuscatedFile _localFile;

    // settings
    protected bool dontSaveOnSync;

    // data for conflicts
    protected SZ3ConflictProgressData _conflict;

    public SZ3SavedProgressData(bool loadFromSync = false)
    {
        _file = new ObfuscatedSyncFile(fileName, OnSyncSuccess, OnSyncFailure, OnSyncConflict);
        _localFile = new ObfuscatedFile(fileName);
        // Every credential refresh triggers a sync.
        GRCognito.onRefreshCreds += Synchronize;
        dontSaveOnSync = false;

        // With loadFromSync, the synced values are loaded and immediately saved locally; a level
        // of 0 then skips writing local values into the sync file on the next Synchronize.
        if (!loadFromSync)
        {
            InitializeValues(_localFile);
        }
        else
        {
            InitializeValues(_file);
            Save();
            if (currentLevel == 0)
            {
                dontSaveOnSync = true;
            }
        }

        // Subscribed only after the initial load, so every later gold change saves and syncs.
        gold.onAmountChanged += OnGoldChanged;

        if (currentLevel == 0)
        {
            SaveValues(_file);
        }
    }

    public void Synchronize()
    {
        if (!GRCognito.available)
        {
            return;
        }

        // No sync while a conflict awaits ResolveSyncConflict.
        if (_conflict != null)
        {
            return;
        }
        if (onSyncBegin != null)
        {
            onSyncBegin();
        }

        if (!dontSaveOnSync)
        {
            SaveValues(_file);
        }

        // The skip applies to a single sync only.
        dontSaveOnSync = false;
        _file.Synchronize();
    }

    public LevelEndData FinishLevel(int levelNumber, float levelCompletion, float fooCompletion)
    {
        // if the level is invalid
        if (levelNumber < 0 || levelNumber < currentLevel)
        {
            return new LevelEndData(false, 0, 0);
        }
        
        // Only plays past half the level count as attempts; e.g. 0.6 with fooCompletion 0.97 adds
        // one to both counters.
        if (levelCompletion > 0.5f)
        {
            attempts += 1;
            if (fooCompletion >= 0.95f)
            {
                foo95Attempts += 1;
            }
        }

        // Captured before the reset below so the result reports the attempts that led to this
        // finish.
        int levelAttempts = attempts;
        int levelFoo95Attempts = foo95Attempts;
        bool completed = fooCompletion >= 1.0f && levelCompletion >= 1.0f;
        if (completed)
        {
            if (levelNumber >= 0)
            {
                // Finishing level 4 sets currentLevel to 5; if level 5 has a gate, levelNumber
                // becomes -1 to mark it.
                currentLevel = levelNumber + 1;
                if (_TEMP_Progress.levelsDirectory.organizedGates.ContainsKey(currentLevel))
                {
                    levelNumber = -1;
                }
            }
            // Clears the gate when one was just reached and currentGateLevel is at least 3.
            if (levelNumber < 0 && currentGateLevel >= 3)
            {
                currentGateLevel = -1;
                SZ3Analytics.GateUnlockedEvent(currentLevel, "played_levels");
            }
            
            attempts = 0;
            foo95Attempts = 0;
        }

        // Saved locally on every call; syncing and the level-changed event happen only on
        // completion.
        SaveValues(_localFile);

        if (completed)
        {
            if (onCurrentLevelChanged != null)
            {
                onCurrentLevelChanged();
            }
            Synchronize();
        }
        
        return new LevelEndData(completed, levelAttempts, levelFoo95Attempts);
    }

    public void PassCurrentGate(string unlockType)
    {
        // Does nothing unless a gate sits at the current level.
        if (!_TEMP_Progress.levelsDirectory.organizedGates.ContainsKey(currentLevel))
        {
            Debug.Log("no current gate");
            return;
        }

        SZ3Analytics.GateUnlockedEvent(currentLevel, unlockType);
        currentGateLevel = -1;
        SaveValues(_localFile);
        Synchronize();

        if (onCurrentLevelChanged != null)
        {
            onCurrentLevelChanged();
        }
    }

    public void UnlockAll()
    {
        // Not saved here; it is persisted by the next save.
        currentLevel = 1000;
    }

    public void UnlockToLevel(int level)
    {
        currentLevel = level;
    }
        
    public void UseRewind()
    {
        unlockedRewind = true;
        SaveValues(_localFile);
    }

    public void UseContinue()
    {
        unlockedContinue = true;
        SaveValues(_localFile);
    }

    public void UseRefill()
    {
        usedRefill = true;
        SaveValues(_localFile);
    }
    
    public void ResolveSyncConflict(bool keepLocal)
    {
        if (_conflict == null)
        {
            return;
        }

        // Keeping local copies this record into the conflict file; otherwise the merged values in
        // it stand. The next conflict callback then resolves with them and clears the conflict.
        if (keepLocal)
        {
            _conflict.CopyFrom(this);
        }

        _file.Synchronize();
    }

    public void Save()
    {
        SaveValues(_localFile);
    }

    protected void OnGoldChanged(int amount)
    {
        Save();
        Synchronize();

        // The sign picks the achievement: -30 reports a sink of 30, while 0 counts as a source.
        if (amount < 0)
        {
            SZ3Achievements.GoldSink((uint)-amount);
        }
        else
        {
            SZ3Achievements.GoldSource((uint)amount);
        }
    }

    protected override void InitializeValues(SaveFile file)
    {
        base.InitializeValues(file);

        // Level scores are read only from the sync file, keyed as levelScore_ plus the level id.
        if (file == _file)
        {
            LevelInfo[] levels = _TEMP_Progress.levelsDirectory.levels;
            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i].levelId < 0)
                {
                    continue;
                }
                levels[i].score = file.GetFloat(levelScoreKey + levels[i].levelId, 0);
            }

            LevelInfo[] singleLevels = _TEMP_Progress.levelsDirectory.singleLevels;
            for (int i = 0; i < singleLevels.Length; i++)
            {
                if (singleLevels[i].levelId < 0)
                {
                    continue;
                }
                singleLevels[i].score = file.GetFloat(levelScoreKey + singleLevels[i].levelId, 0);
            }
        }
    }

    protected override void SaveValues(SaveFile file)
    {
        base.SaveValues(file);

        // The local file gets only the base fields and is flushed; any other file also receives
        // the score of every level with a non-negative id.
        if (file == _localFile)
        {
            _localFile.Save();
        }
        else
        {
            LevelInfo[] levels = _TEMP_Progress.levelsDirectory.levels;
            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i].levelId < 0)
                {
                    continue;
                }
                file.SetFloat(levelScoreKey + levels[i].levelId, levels[i].score);
            }

            LevelInfo[] singleLevels = _TEMP_Progress.levelsDirectory.singleLevels;
            for (int i = 0; i < singleLevels.Length; i++)
            {
                if (singleLevels[i].levelId < 0)
                {
                    continue;
                }
                file.SetFloat(levelScoreKey + singleLevels[i].levelId, singleLevels[i].score);
            }
        }
    }

    protected void OnSyncSuccess()
    {
        Debug.Log("Sync Success");
        hasBeenSynced = true;

        // Level and gate are compared before the reload; e.g. local level 7 against synced 9
        // reports levelUp.
        int localLevel = _localFile.GetInt(currentLevelKey, 0);
        int syncedLevel = _file.GetInt(currentLevelKey, 0);

        int localGate = _localFile.GetInt(currentGateLevelKey, 0);
        int syncedGate = _file.GetInt(currentGateLevelKey, 0);

        bool levelUp = localLevel != syncedLevel || localGate != syncedGate;

        // Synced values replace the in-memory ones and are copied to the local file.
        InitializeValues(_file);
        SaveValues(_localFile);

        if (onSyncSuccess != null)
        {
            onSyncSuccess(levelUp);
        }

        if (levelUp == true && onCurrentLevelChanged != null)
        {
            onCurrentLevelChanged();
        }
    }

    protected void OnSyncFailure()
    {
        Debug.Log("Sync Failure");
        if (onSyncFailure != null)
        {
            onSyncFailure();
        }
    }

    protected bool OnSyncConflict(List<Amazon.CognitoSync.SyncManager.SyncConflict> conflicts)
    {
        Debug.Log("Sync Conflict");
        if (_conflict == null)
        {
            // Only the first conflict builds and merges a record; while one is pending, later
            // calls resolve with it.
            _conflict = new SZ3ConflictProgressData(_file.GetValues(), conflicts);
            if (!_conflict.Merge(this))
            {
                Debug.Log("Conflict Callback");
                if (onSyncConflict != null)
                {
                    onSyncConflict(_conflict);
                }
                // Merge refused: listeners get the record and it stays pending.
                return false;
            }
        }

        _file.Resolve(_conflict.Resolve());
        _conflict = null;
        return true;
    }

}
