using UnityEngine;
using System.IO;

/// <summary>
/// A level's zombies: its settings, the zombie goals, the spawn groups and the difficulty. Spawns
/// go one segment at a time as the screen moves right: three at the start, one more per area.
/// Groups that repeat refill the free cells of the whole screen on every turn instead.
/// </summary>
[System.Serializable]
public class LevelSpawnManager
{
	public LevelBaseSettings settings;
	public LevelDifficultySettings difficultySettings;
	public float difficultyModifier = 1f;
	public ZombieGoal[] zombieGoals = new ZombieGoal[0];
	public ZombieSpawnSettings[] zombieSpawns = new ZombieSpawnSettings[0];

	// The rightmost segment spawned so far, -1 before the first.
	protected int _segment = -1;
	protected int _lastTurnSegment = -1;
	protected bool _continued;

	public LevelSpawnManager()
	{
	}

	/// <summary>
	/// Reads what Serialize writes, in the same order.
	/// </summary>
	public LevelSpawnManager(BinaryReader reader)
	{
		settings = LevelBaseSettings.LoadSettings(reader.ReadString());
		difficultySettings = LevelDifficultySettings.LoadSettings(reader.ReadString());
		difficultyModifier = reader.ReadSingle();

		zombieGoals = new ZombieGoal[reader.ReadInt32()];
		for (int i = 0; i < zombieGoals.Length; i++)
			zombieGoals[i] = new ZombieGoal(reader);

		zombieSpawns = new ZombieSpawnSettings[reader.ReadInt32()];
		for (int i = 0; i < zombieSpawns.Length; i++)
			zombieSpawns[i] = new ZombieSpawnSettings(reader);
	}

	/// <summary>
	/// Settings name, difficulty settings name (empty for none), difficulty modifier, then the
	/// goals and the spawn groups, each list after its Int32 count.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		writer.Write(settings.name);
		writer.Write(difficultySettings != null ? difficultySettings.name : string.Empty);
		writer.Write(difficultyModifier);

		writer.Write(zombieGoals.Length);
		for (int i = 0; i < zombieGoals.Length; i++)
			zombieGoals[i].Serialize(writer);

		writer.Write(zombieSpawns.Length);
		for (int i = 0; i < zombieSpawns.Length; i++)
			zombieSpawns[i].Serialize(writer);
	}

	/// <summary>
	/// Readies every group for play. A group's designed spawnCount, scaled by the difficulty, is
	/// the total it paces over the level; a count of zero or less fills every picked cell instead.
	/// </summary>
	public void LoadWeights(string levelName, SpawnMarker marker)
	{
		SpawnSettings.LoadFiringPoints(levelName);

		float difficulty = difficultyModifier > 0f ? difficultyModifier : 1f;
		if (difficultySettings != null && difficultySettings.ratio > 0f)
			difficulty *= difficultySettings.ratio;

		for (int i = 0; i < zombieSpawns.Length; i++)
		{
			ZombieSpawnSettings s = zombieSpawns[i];
			if (s.spawnCount > 0)
				s.BeginLoad(Mathf.Max(1, Mathf.RoundToInt(s.spawnCount * difficulty)), marker);
			else
				s.BeginLoad(marker);
		}

		_segment = -1;
		_lastTurnSegment = -1;
		_continued = false;
	}

	/// <summary>
	/// Runs count passes. After a move each pass spawns the next segment; without one only the
	/// repeating groups spawn, unless a continue was just granted, which tops up the rightmost
	/// segment. goals is the goal count so far (each goal capped at its need); the groups get it
	/// as a share of the total need.
	/// </summary>
	public void SpawnSectionZombies(int count, bool moved, int reclaimed, int shotsLeft, float goals, int k0, int k1, int k2, GRList<Zombie> spawnedZombies, Zombie[,] zombies)
	{
		float needed = 0f;
		for (int i = 0; i < zombieGoals.Length; i++)
			needed += zombieGoals[i].needed;
		float goalShare = needed > 0f ? Mathf.Clamp01(goals / needed) : 1f;

		for (int c = 0; c < count; c++)
		{
			if (moved)
				_segment = Mathf.Min(_segment + 1, settings.segments - 1);
			int segment = Mathf.Max(_segment, 0);
			// The screen's leftmost segment, kept so the whole screen fits in the level.
			int screen = Mathf.Clamp(segment - (settings.segmentsPerScreen - 1), 0, Mathf.Max(settings.segments - settings.segmentsPerScreen, 0));

			for (int i = 0; i < zombieSpawns.Length; i++)
			{
				ZombieSpawnSettings s = zombieSpawns[i];
				if (s.spawnsRepeat)
					s.SetSegment(screen);
				else if (moved || _continued)
					s.SetSegment(segment);
				else
					continue;
				s.SpawnSectionZombies(reclaimed, shotsLeft, goalShare, k0, k1, k2, spawnedZombies, zombies);
			}
		}

		_continued = false;
	}

	/// <summary>
	/// Snapshot for Rewind, taken before the turn's spawns.
	/// </summary>
	public void StartTurn()
	{
		_lastTurnSegment = _segment;
		for (int i = 0; i < zombieSpawns.Length; i++)
			zombieSpawns[i].StartTurn();
	}

	public void Rewind()
	{
		_segment = _lastTurnSegment;
		_continued = false;
		for (int i = 0; i < zombieSpawns.Length; i++)
			zombieSpawns[i].Rewind();
	}

	/// <summary>
	/// Grants every group its continue spawns; the next pass tops up the screen with them.
	/// </summary>
	public void Continue()
	{
		_continued = true;
		for (int i = 0; i < zombieSpawns.Length; i++)
			zombieSpawns[i].Continue();
	}
}
