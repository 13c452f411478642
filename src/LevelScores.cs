using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Best scores per level, read from and written to a named save file. Keys are either raw levelIds
/// or the level's index, with single levels keyed as singleLevelPrefix plus levelId. Files without
/// the stored flag are converted to the index keys once, on load.
/// </summary>
public class LevelScores : SZ3PlayerScores
{
	public const string scoreKey = "score_";
	public const string useLevelIndexSaveKey = "useLevelIndex";

	protected ObfuscatedFile _saveFile;

	public LevelScores(string name, float v, LevelInfo[] levels, LevelInfo[] singleLevels)
		: base()
    {
		version = v;

		_saveFile = new ObfuscatedFile(name);
		levelScores = new Dictionary<int, float>(levels.Length);

		// The stored flag adds the useLevelIndexKey entry before usesLevelIndices is read below.
		if (_saveFile.GetBool(useLevelIndexSaveKey, false))
		{
			levelScores.Add(useLevelIndexKey, 0f);
		}

		bool indices = usesLevelIndices;

		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].levelId < 0) continue;

			int ind = !indices ? levels[i].levelId : i;
			
			// A missing entry reads as -1f, so it is skipped just like a non-positive score.
			float score = _saveFile.GetFloat(scoreKey + ind, -1f);

			if (score <= 0f) continue;
			
			levelScores.Add(ind, score);
		}

		for (int i = 0; i < singleLevels.Length; i++)
		{
			if (singleLevels[i].levelId < 0) continue;

			int ind = !indices ? singleLevels[i].levelId : singleLevelPrefix + singleLevels[i].levelId;
			
			float score = _saveFile.GetFloat(scoreKey + ind, -1f);

			if (score <= 0f) continue;
			
			levelScores.Add(ind, score);
		}

		if (!indices)
		{
			Convert(levels, singleLevels);
		}
	}

	public new float this[LevelInfo l]
	{
		get
		{
			return base[l];
		}
		set
		{
			if (l.levelId < 0) return;

			// Keeps only the best score per key and does not save; Save must be called to persist
			// it.
			int ind = l.index < 0 ? singleLevelPrefix + l.levelId : l.index;
			
			if (!levelScores.ContainsKey(ind))
			{
				levelScores.Add(ind, value);
			}
			else if (value > levelScores[ind])
			{
				levelScores[ind] = value;
			}
		}
	}

	/// <summary>
	/// Runs at most once per file: it rewrites the keys in the base class, wipes the file, sets the
	/// flag and saves under the new keys.
	/// </summary>
	public override void Convert(LevelInfo[] levels, LevelInfo[] singleLevels)
	{
		if (usesLevelIndices) return;

		base.Convert(levels, singleLevels);

		Debug.Log("CONVERTING LOCAL FILE");
		_saveFile.Clear();
		_saveFile.SetBool(useLevelIndexSaveKey, true);
		Save();
	}

	public void Merge(SZ3PlayerScores scores)
	{
		if (scores.levelScores == null) return;

		// Keeps the higher score per key, then saves everything.
		foreach (KeyValuePair<int, float> kvp in scores.levelScores)
		{
			if (!levelScores.ContainsKey(kvp.Key))
			{
				levelScores.Add(kvp.Key, kvp.Value);
			}
			else if (kvp.Value > levelScores[kvp.Key])
			{
				levelScores[kvp.Key] = kvp.Value;
			}
		}

		Save();
	}

	public void Save()
	{
		foreach (KeyValuePair<int, float> kvp in levelScores)
		{
			_saveFile.SetFloat(scoreKey + kvp.Key, kvp.Value);
		}
		_saveFile.Save();
	}

	public void SetId(string i)
	{
		id = i;
	}
}
