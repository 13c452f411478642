using System.IO;
using UnityEngine;

[System.Serializable]
public class LevelGoal : IGoal
{
	public LevelGoalSettings settings;
	public int needed;
	public int spawnCount; // Debug
	public int count { get; protected set; }
	public int rawCount { get; protected set; }
	public int turnCount { get; protected set; }
	public int rawTurnCount { get; protected set; }
	public int spawned { get; protected set; }

	public UIGoalImage display { get; protected set; }
	
	public LevelGoal()
	{
	}
	
	/// <summary>
	/// Fields are read in the same order Serialize writes them.
	/// </summary>
	public LevelGoal(BinaryReader reader)
	{
		settings = LevelGoalSettings.LoadSettings(reader.ReadString());
		needed = reader.ReadInt32();
		spawnCount = reader.ReadInt32();
	}
	
	public bool complete
	{
		get
		{
			return count >= needed;
		}
	}
	
	public int remaining
	{
		get
		{
			return Mathf.Max(needed - count, 0);
		}
	}
	
	public int amountNeeded
	{
		get
		{
			return needed;
		}
	}
	
	public Color color
	{
		get
		{
			return settings.color;
		}
	}
	
	public Sprite sprite
	{
		get
		{
			return settings.sprite;
		}
	}
	
	public Sprite largeSprite
	{
		get
		{
			return settings.largeSprite;
		}
	}
	
	public void SetDisplay(UIGoalImage d)
	{
		display = d;
	}
	
	public void Spawn()
	{
		spawned++;
	}
	
	/// <summary>
	/// p is added to count and r to rawCount, so the two totals can differ. Bonuses add the same
	/// amount to both.
	/// </summary>
	public void CountPoints(int p, int r)
	{
		count += p;
		rawCount += r;
		
		turnCount += p;
		rawTurnCount += r;
	}
	
	public void CountBonus(int b)
	{
		count += b;
		rawCount += b;
		
		turnCount += b;
		rawTurnCount += b;
	}
	
	public void StartTurn()
	{
		turnCount = 0;
		rawTurnCount = 0;
	}
	
	/// <summary>
	/// The turn counts are not cleared here, so StartTurn must run before the next Rewind.
	/// </summary>
	public void Rewind()
	{
		count -= turnCount;
		rawCount -= rawTurnCount;
	}
	
	public void Serialize(BinaryWriter writer)
	{
		writer.Write(settings.name);
		writer.Write(needed);
		writer.Write(spawnCount);
	}
}
