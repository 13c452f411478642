/*
 * A single shared item settings asset. Each access to settings loads it from Resources again.
 */
using UnityEngine;

public class LevelItemSettings : ScriptableObject
{
	public const string itemSettingsPath = "LevelItemSettings/LevelItemSettings";

	public BonusBox bonusBox;
	public DestructibleBlock destructibleBlockPrefab;
	public string defaultCharacter;
	public string defaultThemeSettings;

	public static LevelItemSettings settings
	{
		get { return Resources.Load(itemSettingsPath) as LevelItemSettings; }
	}
}
