/*
 * Holds a level's grid, destructible blocks, spawns, path, goals, star thresholds and flags, and
 * reads or writes them as one binary stream. The non-settings block is written and read in a fixed
 * field order by a matching pair of methods. The four settings objects follow as names and are
 * looked up again on load. The copy constructor deep-copies the non-settings block by writing it
 * to memory and reading it back, while the settings objects themselves are shared with the source.
 */
using System;
using System.IO;

[System.Serializable]
public class LevelData
{
	public Grid grid;
	public DestructibleBlockGrid destructibleGrid;
	
	public LevelSpawnManager spawnManager;

	public LevelGoal[] levelGoals;
	
	public PlayerPath path;
	
	public Character character;
	public StarSettings starSettings;
	public ThemeSettings themeSettings;
	public BonusSettings bonusSettings;
	
	public float threeStarPercent;
	public float twoStarPercent;
	
	public bool disableExplosionPowerup;
	public bool tutorialExplosionPowerup;
	
	public bool freeContinues;
	
	public bool overrideSingleScreenSettings;
	
	public int finalShots;
	
	public LevelData()
	{
	}
	
	public LevelData(BinaryReader reader)
	{
		// The settings names follow the non-settings block, matching the order in Serialize.
		DeserializeNonSettings(reader);
		
		character = Character.LoadCharacter(reader.ReadString());
		starSettings = StarSettings.LoadSettings(reader.ReadString());
		themeSettings = ThemeSettings.LoadSettings(reader.ReadString());
		bonusSettings = BonusSettings.LoadSettings(reader.ReadString());
	}
	
	public LevelData(LevelData d)
	{
		MemoryStream stream = new MemoryStream();

		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			// padGrid is left false here, so the copy keeps the source grid as it is rather than
			// the grid built for saving.
			d.SerializeNonSettings(writer);

			using(BinaryReader reader = new BinaryReader(stream) )
			{
				// Rewinds to the start so the reader sees what the writer just put in the stream.
				reader.BaseStream.Seek(0, SeekOrigin.Begin);
				DeserializeNonSettings(reader);
			}
		}
		
		character = d.character;
		starSettings = d.starSettings;
		themeSettings = d.themeSettings;
		bonusSettings = d.bonusSettings;
	}

	public void Serialize(BinaryWriter writer)
	{
		// Only saving passes padGrid, so files get the grid rebuilt by new Grid(grid, 5, 5, 5, 5).
		SerializeNonSettings(writer, true);
		
		// A missing settings object is written as an empty string, so each of the four name slots
		// is always present in the stream.
		if (character != null)
		{
			writer.Write(character.name);
		}
		else
		{
			writer.Write(string.Empty);
		}

		if (starSettings != null)
		{
			writer.Write(starSettings.name);
		}
		else
		{
			writer.Write(string.Empty);
		}
		
		if (themeSettings != null)
		{
			writer.Write(themeSettings.name);
		}
		else
		{
			writer.Write(string.Empty);
		}

		if (bonusSettings != null)
		{
			writer.Write(bonusSettings.name);
		}
		else
		{
			writer.Write(string.Empty);
		}
	}
	
	protected void SerializeNonSettings(BinaryWriter writer, bool padGrid = false)
	{
		if (!padGrid)
		{
			grid.Serialize(writer);
		}
		else
		{
			Grid paddedGrid = new Grid(grid, 5, 5, 5, 5);
			paddedGrid.Serialize(writer);
		}
		
		destructibleGrid.Serialize(writer);
		
		spawnManager.Serialize(writer);
		
		path.Serialize(writer);

		// Null goals become an empty array, so a count of 0 is written and the field stays
		// non-null afterwards.
		if (levelGoals == null)
		{
			levelGoals = new LevelGoal[0];
		}

		writer.Write(levelGoals.Length);
		for (int j = 0; j < levelGoals.Length; j++)
		{
			levelGoals[j].Serialize(writer);
		}
		
		writer.Write(threeStarPercent);
		writer.Write(twoStarPercent);
		
		writer.Write(disableExplosionPowerup);
		writer.Write(tutorialExplosionPowerup);
		
		writer.Write(freeContinues);
		writer.Write(overrideSingleScreenSettings);
		
		// A zero finalShots is stored back as 2 before writing, so this writer never writes 0.
		if (finalShots == 0)
		{
			finalShots = 2;
		}
		writer.Write(finalShots);
	}
	
	protected void DeserializeNonSettings(BinaryReader reader)
	{
		// Reads must match SerializeNonSettings field for field. Any change to one side needs the
		// same change on the other.
		grid = new Grid(reader);
		destructibleGrid = new DestructibleBlockGrid(reader);
		
		spawnManager = new LevelSpawnManager(reader);
		
		path = new PlayerPath(reader);

		levelGoals = new LevelGoal[reader.ReadInt32()];
		for (int j = 0; j < levelGoals.Length; j++)
		{
			levelGoals[j] = new LevelGoal(reader);
		}

		threeStarPercent = reader.ReadSingle();
		twoStarPercent = reader.ReadSingle();

		disableExplosionPowerup = reader.ReadBoolean();
		tutorialExplosionPowerup = reader.ReadBoolean();
		
		freeContinues = reader.ReadBoolean();
		overrideSingleScreenSettings = reader.ReadBoolean();
		
		finalShots = reader.ReadInt32();
	}
}
