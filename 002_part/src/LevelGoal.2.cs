using UnityEngine;
using System.Collections.Generic;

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
	/// Chooses at most one wide enough Normal move segment per path and picks spawnCount of them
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
				if (m.pathPoints[i].movePoints[j].type != GridPointMove.Type.Normal) continue;
				Vector3 start = m.pathPoints[i].movePoints[j].position;
				// Assumes a Normal move point is never the last in its list, since the next point
				// is read.
				Vector3 end = m.pathPoints[i].movePoints[j + 1].position;

				// Segments shorter than 8 units are skipped; 4 units are trimmed from each end so
				// items keep clear of the corners.
				if ((end.x - start.x) < 8f) continue;

				potentialSegments.Add(new SpawnSegment(start + new Vector3(4f, 0, 0), end - new Vector3(4f, 0, 0)));
			}

			if (potentialSegments.Count == 0) continue;

			segments.Add(potentialSegments[Random.Range(0, potentialSegments.Count)]);
		}

		int left = g.spawnCount;
		LevelGoalItem[] toSpawn = new LevelGoalItem[left];

		for (int i = 0; i < segments.Count; i++)
		{
			if (left <= 0) break;

			int remain = segments.Count - i;
			// Selection sampling: each segment is taken with chance left over remain, so every
			// subset of the required size is equally likely.
			if (Random.Range(0, remain - left + 1) == 0)
			{
				toSpawn[g.spawnCount - left] = SpawnItem(m, segments[i]);
				left--;
			}
		}

		// Slots stay null when fewer segments exist than spawnCount.
		return toSpawn;
	}

	protected LevelGoalItem SpawnItem(LevelManager m, SpawnSegment segment)
	{
		Vector3 position = Vector3.Lerp(segment.start, segment.end, Random.Range(0f, 1f)) - new Vector3(0f, 1f, 0f);

		LevelGoalItem settingItem = Instantiate(item, position, Quaternion.identity) as LevelGoalItem;
		settingItem.name = item.name;
		settingItem.Spawn(m);
		return settingItem;
	}
}
