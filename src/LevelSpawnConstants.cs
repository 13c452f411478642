/*
 * Fixed level dimensions; each physical value is the grid value times scale 2.
 */
using UnityEngine;

public class LevelSpawnConstants
{
	public const int playAreaHeight = 20;
	public const int scale = 2;
	public const int segmentsPerScreen = 3;
	public const int physicalPlayAreaHeight = 40;
	public const int height = 20;
	public const int physicalHeight = 40;
}
