/*
 * Tracks progress toward a goal: the amount needed, the points counted overall and in the current
 * turn, and raw counts kept alongside. StartTurn zeroes the turn tallies, CountPoints and
 * CountBonus add to both totals, and Rewind removes the current turn's amounts again. Only the
 * settings name, needed and spawnCount go into the binary stream. LevelGoalPuppySettings places
 * goal items on wide walking stretches of the level's paths.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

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
	/// Reads the same three fields Serialize writes, in the same order. The counts start at zero.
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
			// Clamped at zero, so needed 5 with count 7 reports 0 left.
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
	
	public void CountPoints(int p, int r)
	{
		count += p;
		rawCount += r;
		
		turnCount += p;
		rawTurnCount += r;
	}
	
	/// <summary>
	/// A bonus adds the same amount to the scored and raw tallies alike.
	/// </summary>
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
	/// Subtracts only what was counted since the last StartTurn. The turn tallies themselves are
	/// left unchanged.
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

/// <summary>
/// Start and end points along which a goal item may be placed.
/// </summary>
public struct SpawnSegment
{
	public Vector3 start;
	public Vector3 end;

	public SpawnSegment (Vector3 s, Vector3 e)
	{
		start = s;
		end = e;
	}
}

public class LevelGoalPuppySettings : LevelGoalSettings
{
	public LevelGoalPuppySettings()
		: base()
    {
    }
	
	/// <summary>
	/// Chooses at most one wide enough WALK move segment per path and picks spawnCount of them
	/// uniformly at random.
	/// </summary>
	public override LevelGoalItem[] SpawnItems(LevelManager m, LevelGoal g)
	{
		List<SpawnSegment> segments = new List<SpawnSegment>(m.pathPoints.Length * 4);

		for (int i = 0; i < m.pathPoints.Length; i++)
		{
			List<SpawnSegment> potentialSegments = new List<SpawnSegment>(m.pathPoints[i].movePoints.Length);

			for (int j = 0; j < m.pathPoints[i].movePoints.Length; j++)
			{
				if (m.pathPoints[i].movePoints[j].type != PlayerPointType.WALK) continue;
				Vector3 start = m.pathPoints[i].movePoints[j].position;
				// Assumes a WALK move point is never the last in its list, since the next point
				// is read.
				Vector3 end = m.pathPoints[i].movePoints[j + 1].position;

				// Walks narrower than 8 units, including walks toward negative x, are skipped.
				// Kept walks are narrowed by 4 at each end, so x 10 to 20 becomes 14 to 16.
				if ((end.x - start.x) < 8f) continue;

				potentialSegments.Add(new SpawnSegment(start + new Vector3(4f, 0, 0), end - new Vector3(4f, 0, 0)));
			}

			if (potentialSegments.Count == 0) continue;

			// Each path contributes at most one segment, chosen uniformly from its wide-enough
			// walks.
			segments.Add(potentialSegments[Random.Range(0, potentialSegments.Count)]);
		}

		int left = g.spawnCount;
		// The array has spawnCount slots. With fewer segments than that, the trailing slots stay
		// null.
		LevelGoalItem[] toSpawn = new LevelGoalItem[left];

		for (int i = 0; i < segments.Count; i++)
		{
			if (left <= 0) break;

			int remain = segments.Count - i;
			// Segment i is picked with chance left/remain, which yields min(spawnCount, segments)
			// picks with every segment equally likely. For example, 2 wanted from 4 segments gives
			// the first segment a 2 in 4 chance.
			if (Random.Range(0, remain) < left)
			{
				toSpawn[g.spawnCount - left] = SpawnItem(m, segments[i]);
				left--;
			}
		}

		return toSpawn;
	}

	protected LevelGoalItem SpawnItem(LevelManager m, SpawnSegment segment)
	{
		// Picks a random point along the segment and drops it one unit lower.
		Vector3 position = Vector3.Lerp(segment.start, segment.end, Random.Range(0f, 1f)) - new Vector3(0f, 1f, 0f);

		LevelGoalItem settingItem = Instantiate(item, position, Quaternion.identity);
		// Restores the prefab's name, since Unity appends a clone suffix to instantiated copies.
		settingItem.name = item.name;
		settingItem.Spawn(m);
		return settingItem;
	}
}
