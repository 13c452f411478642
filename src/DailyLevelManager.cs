/*
 * Keeps three daily levels and the time they change, stored in a save file. The static constructor
 * loads the stored level ids and picks a new set if any id is missing or the change time has
 * passed. Later, reading changeCountdown or calling RefreshDailyLevels does the same check.
 * SelectDailyLevels prefers levels with the fewest stars, fills all three slots, saves their ids
 * and sets the next change to the coming local midnight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DailyLevelManager
{
	public const string fileName = "KungFuElliot";
	public const string dailyLevelPrefixKey = "dailyLevel_";
	public const string changeTimekey = "changeTime";
	
	public const int dailyLevelsCount = 3;
	
	private static ObfuscatedFile _saveFile;
	
	public static LevelInfo[] dailyLevels { get; private set; }
	public static DateTime changeTime { get; private set; }
	public static TimeSpan changeCountdown {
		get {
			// Reading the countdown after the change time first picks new levels, so the countdown
			// runs to the new change time.
			if (changeTime < DateTime.Now) {
				SelectDailyLevels();
			}
			
			return changeTime - DateTime.Now;
		}
	}

	static DailyLevelManager()
	{
		_saveFile = new ObfuscatedFile(fileName);
		dailyLevels = new LevelInfo[dailyLevelsCount];
		bool hasLevels = true;
		for (int i = 0; i < dailyLevels.Length; ++i)
		{
			// -1 marks a missing id. One missing id stops the loading and forces a fresh pick.
			int id = _saveFile.GetInt(dailyLevelPrefixKey + i, -1);
			if (id >= 0) {
				// The stored id is used as an index into organizedLevels.
				dailyLevels[i] = _TEMP_Progress.levelsDirectory.organizedLevels[id];
			}
			else {
				hasLevels = false;
				break;
			}
		}
		changeTime = _saveFile.GetDateTime(changeTimekey, DateTime.MinValue);
		if (!hasLevels || changeTime < DateTime.Now) {
			SelectDailyLevels();
		}
	}
	
	public static bool RefreshDailyLevels(bool force=false)
	{
		// force skips the time check.
		if (!force && DateTime.Now < changeTime) {
			return false;
		}
		
		SelectDailyLevels();
		return true;
	}
	
	private static void SelectDailyLevels()
	{
		for (int i = 0; i < dailyLevels.Length; i++)
		{
			dailyLevels[i] = null;
		}
		
		LevelInfo[] available = _TEMP_Progress.levelsDirectory.singleLevels;
		// With no levels, the slots stay null and neither the ids nor the change time are saved.
		if (available.Length == 0) {
			return;
		}
		List<LevelInfo> possibles = new List<LevelInfo>(available.Length);
		int count = 0;
		// Works through star counts 0, 1, 2 and upward, taking levels at random from the lowest
		// tier until all three slots are filled or every level is taken.
		for (int lv = 0; count < dailyLevels.Length && count < available.Length; lv++)
		{
			for (int i = 0; i < available.Length; ++i) {
				// Skips levels already picked in an earlier tier.
				if (Array.IndexOf(dailyLevels, available[i]) >= 0) {
					continue;
				}
				if (available[i].stars != lv) {
					continue;
				}
				possibles.Add(available[i]);
			}
			// Example: with one 0-star level and four 1-star levels, the 0-star level takes slot
			// 0, and two of the 1-star levels are picked at random.
			while (count < dailyLevels.Length && possibles.Count > 0) {
				int index = UnityEngine.Random.Range(0, possibles.Count);
				dailyLevels[count] = possibles[index];
				possibles.RemoveAt(index);
				count++;
			}
		}
		// With fewer levels than slots, the picks repeat to fill the rest.
		for (int i = count; i < dailyLevels.Length; ++i)
		{
			// With 2 levels, slot 2 repeats slot 2 % 2 = 0.
			dailyLevels[i] = dailyLevels[i % count];
		}
		for (int i = 0; i < dailyLevels.Length; ++i)
		{
			_saveFile.SetInt(dailyLevelPrefixKey + i, dailyLevels[i].levelId);
		}
		DateTime now = DateTime.Now;
		// Midnight of today in local time, so the change happens at the next midnight.
		DateTime today = new DateTime(now.Year, now.Month, now.Day);
		changeTime = today.AddDays(1);
		_saveFile.SetDateTime(changeTimekey, changeTime);
		_saveFile.Save();
	}
}
