using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Tests.LevelModel
{
	/// <summary>
	/// Levels find their settings and prefabs in Resources by name. These tests bring their own small
	/// set in a temporary Resources folder, so they do not rest on the game's level data.
	/// </summary>
	public abstract class LevelModelTest : GameTest
	{
		// The stand-in's Resources folder (internal; the tests point it at their own folder).
		static readonly PropertyInfo _root = typeof(Resources).GetProperty("root", BindingFlags.NonPublic | BindingFlags.Static);

		protected LevelModelTest()
		{
			string root = Path.Combine(dataDir, "Resources");
			// Four areas: six segments of 11 columns, 66 x 20 cells.
			Write(root, "SpawnSettings/lm_level.json", "{\"$type\":\"LevelBaseSettings\",\"areas\":4}");
			Write(root, "SpawnSettings/lm_zombies.json", "{\"$type\":\"ZombieCollection\",\"zombies\":[\"lm_zombie\"]}");
			Write(root, "SpawnSettings/lm_weights.json", "{\"$type\":\"SpawnWeights\",\"needed\":{},\"total\":{},\"difficultyBias\":{},\"difficultyWeight\":{},\"difficultyNeededBias\":{}}");
			Write(root, "LevelDifficultySettings/lm_hard.json", "{\"$type\":\"LevelDifficultySettings\",\"ratio\":1.5}");
			Write(root, "Goals/lm_goal.json", "{\"$type\":\"ZombieGoalSettings\",\"zombie\":\"lm_zombie\"}");
			Write(root, "lm_ragdoll.prefab.json", "{\"components\":[{\"$type\":\"ZombieRagdoll\"}]}");
			Write(root, "lm_zombie.prefab.json", "{\"components\":["
				+ "{\"$type\":\"Zombie\",\"meshRenderer\":\".\",\"fire\":\".\",\"zombieAnimation\":\".\",\"head\":\"./Head\",\"ragdollPrefab\":\"lm_ragdoll\",\"joints\":[],\"armorPieces\":[],\"colliders\":[\".\"]},"
				+ "{\"$type\":\"BoxCollider\"},{\"$type\":\"SkinnedMeshRenderer\"},{\"$type\":\"ZombieFire\",\"fireNodes\":[]},"
				+ "{\"$type\":\"Animation\",\"m_Animations\":[\"lm_anim/idle_A\",\"lm_anim/spawn\"]}],"
				+ "\"children\":[{\"name\":\"Head\"}]}");
			Write(root, "Characters/lm_hero.prefab.json", "{\"components\":[{\"$type\":\"Character\"}]}");
			Write(root, "Constructs/lm_wall.prefab.json", "{\"components\":[{\"$type\":\"Wall\"}]}");
			_root.SetValue(null, root);
		}

		public override void Dispose()
		{
			_root.SetValue(null, null);
			base.Dispose();
		}

		static void Write(string root, string path, string text)
		{
			string file = Path.Combine(root, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
		}

		/// <summary>
		/// A zombie group of the test level with spawn cells at the given points.
		/// </summary>
		protected static ZombieSpawnSettings Group(LevelBaseSettings level, int spawnCount, bool repeat, params GridPoint[] cells)
		{
			ZombieSpawnSettings s = new ZombieSpawnSettings(level);
			s.collection = ZombieCollection.LoadCollection("lm_zombies");
			s.weights = SpawnWeights.LoadWeights("lm_weights");
			s.spawnCount = spawnCount;
			s.spawnsRepeat = repeat;
			foreach (GridPoint p in cells)
			{
				s.spawns[p] = true;
			}
			return s;
		}

		/// <summary>
		/// A spawn manager readied as LevelManager.Initialize readies it, with one goal for the zombie.
		/// </summary>
		protected static LevelSpawnManager Manager(params ZombieSpawnSettings[] groups)
		{
			LevelSpawnManager m = new LevelSpawnManager();
			m.settings = LevelBaseSettings.LoadSettings("lm_level");
			ZombieGoal goal = new ZombieGoal();
			goal.settings = ZombieGoalSettings.LoadSettings("lm_goal");
			goal.needed = 10;
			m.zombieGoals = new ZombieGoal[] { goal };
			m.zombieSpawns = groups;
			return m;
		}

		/// <summary>
		/// The cells of the listed zombies, by column then row.
		/// </summary>
		protected static List<GridPoint> Cells(GRList<Zombie> list)
		{
			List<GridPoint> cells = new List<GridPoint>();
			for (int i = 0; i < list.Count; i++)
			{
				cells.Add(list[i].point);
			}
			cells.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
			return cells;
		}
	}
}
