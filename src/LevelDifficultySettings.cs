/*
 * A difficulty asset: a display name and a ratio, loaded singly or all together from Resources.
 */
using UnityEngine;

public class LevelDifficultySettings : ScriptableObject
{
	public const string difficultySettingsPath = "LevelDifficultySettings/";

	public string displayName;
	public float ratio;

	public static LevelDifficultySettings LoadSettings(string n)
	{
		// A null or empty name returns null without touching Resources.
		if (string.IsNullOrEmpty(n)) return null;
		return Resources.Load(difficultySettingsPath + n) as LevelDifficultySettings;
	}
	
	public static LevelDifficultySettings[] LoadSettingsList()
	{
		return Resources.LoadAll<LevelDifficultySettings>(difficultySettingsPath);
	}
}
