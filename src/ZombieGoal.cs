/*
 * Tracks a zombie goal with the same needed amount, total and per-turn counts, raw counts and
 * Rewind as a level goal. It also counts zombies killed and highlighted within a turn. Only the
 * settings name and the needed amount are stored in the binary stream.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class ZombieGoal : IGoal
{
	public ZombieGoalSettings settings;
	public int needed;

	public int count { get; protected set; }
	public int rawCount { get; protected set; }
	public int turnCount { get; protected set; }
	public int rawTurnCount { get; protected set; }
	public int spawned { get; protected set; }
	public int points { get; protected set; }
	public int highlightedPoints { get; protected set; }

	public UIGoalImage display { get; protected set; }
	
	public ZombieGoal()
	{
	}
	
	/// <summary>
	/// Reads the name and needed amount in the order Serialize writes them.
	/// </summary>
	public ZombieGoal(BinaryReader reader)
	{
		settings = ZombieGoalSettings.LoadSettings(reader.ReadString());
		needed = reader.ReadInt32();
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
	
	public void SpawnZombie()
	{
		spawned++;
	}
	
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
	
	public void Rewind()
	{
		count -= turnCount;
		rawCount -= rawTurnCount;
	}
	
	public void KillZombie()
	{
		points++;
	}
	
	public void HighlightZombie()
	{
		highlightedPoints++;
	}
	
	public void ResetHighlightedZombies()
	{
		// Clears highlights only and keeps the kill count.
		highlightedPoints = 0;
	}
	
	/// <summary>
	/// Clears the kill and highlight tallies. Unlike StartTurn, it leaves the point totals alone.
	/// </summary>
	public void ResetTurn()
	{
		points = 0;
		highlightedPoints = 0;
	}
	
	public void Serialize(BinaryWriter writer)
	{
		// LoadSettings adds the reskin suffix back, so the name is stored without it.
		string n = settings.name;
		// The suffix is only stripped while playing with the reskin active. Otherwise the name is
		// written as it is.
		if(Application.isPlaying && DyingLightReskin.isActive && n.EndsWith(ZombieGoalSettings.dyingLightSuffix))
			n = n.Substring(0, n.Length - ZombieGoalSettings.dyingLightSuffix.Length);
		writer.Write(n);
		writer.Write(needed);
	}
}
