/*
 * Builds the progress record used to settle a Cognito Sync conflict: the given values with each
 * conflicting key replaced by its remote value, held in an in-memory file. Merge folds another
 * record into it and writes the result back to that file. It refuses when the two records disagree
 * in opposite directions. CopyFrom instead overwrites it wholesale. Resolve then answers every
 * conflict with the file's current value for its key.
 */
using Amazon.CognitoSync.SyncManager;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SZ3ConflictProgressData : SZ3ProgressData
{
    protected UnsavedFile _file;
    protected List<SyncConflict> _conflicts;

    // loading from remote with current saved data
    public SZ3ConflictProgressData(Dictionary<string, string> d, List<SyncConflict> cons)
    {
        _conflicts = cons;

        // Copied so the caller's dictionary is left unchanged; remote values win for every
        // conflicting key.
        Dictionary<string, string> data = new Dictionary<string, string>(d);
        for (int i = 0; i < _conflicts.Count; i++)
        {
            data[_conflicts[i].Key] = _conflicts[i].RemoteRecord.Value;
        }

        _file = new UnsavedFile(data);
        InitializeValues(_file);
    }
    
    public override void CopyFrom(SZ3ProgressData data)
    {
        base.CopyFrom(data);

        // Written back so Resolve picks up the copied values.
        SaveValues(_file);
    }

    public bool Merge(SZ3ProgressData data)
    {
        // Level scores from the merged file are written into the shared level directory; entries
        // with negative ids are skipped.
        LevelInfo[] levels = _TEMP_Progress.levelsDirectory.levels;
        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i].levelId < 0)
            {
                continue;
            }
            levels[i].score = _file.GetFloat(levelScoreKey + levels[i].levelId, 0);
        }
        
        LevelInfo[] singleLevels = _TEMP_Progress.levelsDirectory.singleLevels;
        for (int i = 0; i < singleLevels.Length; i++)
        {
            if (singleLevels[i].levelId < 0)
            {
                continue;
            }
            singleLevels[i].score = _file.GetFloat(levelScoreKey + singleLevels[i].levelId, 0);
        }
        
        bool levelGreater = false;
        bool otherLevelGreater = false;
        levelGreater |= (data.currentLevel > currentLevel);
        otherLevelGreater |= (data.currentLevel < currentLevel);
        levelGreater |= (data.gold.amount > gold.amount);
        otherLevelGreater |= (data.gold.amount < gold.amount);

        // Conflicting direction, for example the other record has a higher level but less gold:
        // nothing is changed and the caller must decide.
        if (levelGreater && otherLevelGreater)
        {
            // error state where both saves are different
            return false;
        }

        if (data.currentLevel > currentLevel)
        {
            attempts = data.attempts;
            foo95Attempts = data.foo95Attempts;
            currentGateLevel = -1;
        }
        else if (data.currentLevel == currentLevel)
        {
            attempts = Mathf.Max(data.attempts, attempts);
            foo95Attempts = Mathf.Max(data.foo95Attempts, foo95Attempts);
            // At the same level, attempt counters take the larger value, and the gate stays -1 if
            // either side has -1.
            if (currentGateLevel < 0 || data.currentGateLevel < 0)
            {
                currentGateLevel = -1;
            }
            else
            {
                currentGateLevel = Mathf.Max(data.currentGateLevel, currentGateLevel);
            }
        }

        // pick SaveFile that higher currentLevel/more coins
        if (levelGreater)
        {
            currentLevel = data.currentLevel;
            gold.CopyFrom(data.gold);
        }
        SaveValues(_file);

        return true;
    }

    public List<Record> Resolve()
    {
        List<Record> resolveList = new List<Record>(_conflicts.Count);
        for (int i = 0; i < _conflicts.Count; i++)
        {
            // A key missing from the file resolves with null.
            resolveList.Add(_conflicts[i].ResolveWithValue(_file.GetString(_conflicts[i].Key, null)));
        }
        return resolveList;
    }
}
