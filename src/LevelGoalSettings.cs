/*
 * Abstract base for goal assets loaded from "Goals/". Subclasses decide which items a goal spawns.
 */
using UnityEngine;

public abstract class LevelGoalSettings : ScriptableObject
{
	public const string goalsDirectory = "Goals/";

	public LevelGoalItem item;
	public string displayName;
	public Material image;
	public Sprite sprite;
	public Sprite largeSprite;
	public Color color;

	public abstract LevelGoalItem[] SpawnItems(LevelManager m, LevelGoal g);

	public static LevelGoalSettings LoadSettings(string n)
	{
		return Resources.Load(goalsDirectory + n) as LevelGoalSettings;
	}
	
	public virtual bool CheckItem(LevelGoalItem l)
	{
		// By default an item counts for the goal when its name equals the configured item's name.
		return item.name == l.name;
	}
}
