/*
 * A spawn settings asset loaded by name from Resources. It derives grid and physical dimensions
 * from areas and segmentWidth plus the fixed constants. With areas 4 and width 11, segments is 6,
 * width is 66 and physicalWidth is 132, and the play area is 33 by 20, an aspect of 1.65.
 */
using UnityEngine;

public class LevelBaseSettings : ScriptableObject
{
	public const string levelSettingsDirectory = "SpawnSettings/";

	public int areas = 0;
	public int segmentWidth = 11;

	public static LevelBaseSettings LoadSettings(string n)
	{
		return Resources.Load(levelSettingsDirectory + n) as LevelBaseSettings;
	}

	public int width { get { return segments * segmentWidth; } }
	public int physicalWidth { get { return width * scale; } }
	public int playAreaWidth { get { return segmentsPerScreen * segmentWidth; } }
	public int physicalPlayAreaWidth { get { return playAreaWidth * scale; } }
	public float playAreaAspect { get { return (float)playAreaWidth / (float)playAreaHeight; } }
	/// <summary>
	/// A screen spans segmentsPerScreen segments, so the areas add to the first screen's extra
	/// segments.
	/// </summary>
	public int segments { get { return areas + (segmentsPerScreen - 1); } }
	public int moveDistance { get { return segmentWidth * scale; } }
	public int playAreaHeight { get { return LevelSpawnConstants.playAreaHeight; } }
	public int physicalPlayAreaHeight { get { return LevelSpawnConstants.physicalPlayAreaHeight; } }
	public int scale { get { return LevelSpawnConstants.scale; } }
	public int height { get { return LevelSpawnConstants.height; } }
	public int physicalHeight { get { return LevelSpawnConstants.physicalHeight; } }
	public int segmentsPerScreen { get { return LevelSpawnConstants.segmentsPerScreen; } }
	public int physicalSegmentWidth { get { return segmentWidth * scale; } }
}
