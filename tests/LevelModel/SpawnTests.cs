using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.LevelModel
{
	public class SpawnTests : LevelModelTest
	{
		// No firing point on the grid, as LevelManager passes when the path has no such point.
		const int none = int.MaxValue;

		LevelSpawnManager _manager;
		Zombie[,] _zombies;
		GRList<Zombie> _spawned = new GRList<Zombie>(40);

		// As LevelManager.Initialize: weights, collection spawners and the zombie grid.
		void Ready(params ZombieSpawnSettings[] groups)
		{
			_manager = Manager(groups);
			_manager.LoadWeights("lm", null);
			for (int i = 0; i < groups.Length; i++)
			{
				groups[i].CreateCollectionSpawner(_manager.zombieGoals);
			}
			_zombies = new Zombie[_manager.settings.width, _manager.settings.height];
		}

		// The level's first spawn: three passes, each as after a move.
		void StartSpawns()
		{
			_manager.SpawnSectionZombies(3, true, 0, 10, 0f, none, none, none, _spawned, _zombies);
		}

		// As FireBullet and the spawn after the shot; the cells spawned this turn.
		List<GridPoint> Turn(bool moved)
		{
			_manager.StartTurn();
			_spawned.Clear();
			_manager.SpawnSectionZombies(1, moved, 0, 5, 0f, none, none, none, _spawned, _zombies);
			return Cells(_spawned);
		}

		static GridPoint[] SegmentCells(int segment)
		{
			return new GridPoint[] { new GridPoint(segment * 11 + 2, 4), new GridPoint(segment * 11 + 7, 9) };
		}

		[Fact]
		public void RepeatingGroupFillsOnlyTheFreeSpawnCellsOfTheScreen()
		{
			LevelBaseSettings level = LevelBaseSettings.LoadSettings("lm_level");
			GridPoint[] cells = { new GridPoint(1, 2), new GridPoint(3, 2), new GridPoint(12, 5), new GridPoint(30, 7), new GridPoint(40, 7) };
			// One cell still holds a zombie standing from before; (40, 7) lies off the first screen.
			Zombie standing = Object.Instantiate(ZombieCollection.LoadCollection("lm_zombies").zombies[0]);
			Ready(Group(level, 0, true, cells));
			_zombies[3, 2] = standing;

			StartSpawns();

			// Three passes over the same screen spawn each free cell once, at the cell's feet.
			Assert.Equal(new[] { new GridPoint(1, 2), new GridPoint(12, 5), new GridPoint(30, 7) }, Cells(_spawned));
			Assert.Same(standing, _zombies[3, 2]);
			for (int i = 0; i < _spawned.Count; i++)
			{
				Zombie z = _spawned[i];
				Assert.Same(z, _zombies[z.point.x, z.point.y]);
				Assert.Equal(GridUtils.PositionAtPoint(level.width, level.height, z.point, level.scale) - new Vector3(0f, 1f, 0f), z.transform.position);
				Assert.True(z.zombieAnimation.IsPlaying("idle_A"));
			}

			// A turn without a move refills the freed cell and leaves the others be.
			_zombies[12, 5] = null;
			Assert.Equal(new[] { new GridPoint(12, 5) }, Turn(false));
		}

		[Fact]
		public void PacedGroupSpawnsSegmentByMoveAndRewindRestoresThePreviousTurn()
		{
			LevelBaseSettings level = LevelBaseSettings.LoadSettings("lm_level");
			List<GridPoint> cells = new List<GridPoint>();
			for (int s = 0; s < level.segments; s++)
			{
				cells.AddRange(SegmentCells(s));
			}
			// Twelve zombies over six segments: two a segment, the first three at the start.
			Ready(Group(level, 12, false, cells.ToArray()));
			StartSpawns();
			Assert.Equal(cells.GetRange(0, 6), Cells(_spawned));

			Assert.Empty(Turn(false));
			Assert.Equal(SegmentCells(3), Turn(true));
			Assert.Equal(SegmentCells(4), Turn(true));

			// Rewind, then take the last turn's zombies off the board as OnFinishRewind does.
			_manager.Rewind();
			for (int i = 0; i < _spawned.Count; i++)
			{
				_zombies[_spawned[i].point.x, _spawned[i].point.y] = null;
				_spawned[i].Recycle();
			}

			// The turn again spawns the same segment and the same count.
			Assert.Equal(SegmentCells(4), Turn(true));
		}

		[Fact]
		public void ASpawnerTellsItsCallerOfTheKill()
		{
			ZombieSpawner spawner = new GameObject("spawner").AddComponent<ZombieSpawner>();
			spawner.zombiePrefab = Tests.Play.PlayScene.Zombie("zombie_basic", Vector3.zero);
			spawner.Initialize(new Grid(66, 20), new Zombie[66, 20]);
			List<Zombie> killed = new List<Zombie>();

			Zombie z = spawner.SpawnZombie((k, bonus) => killed.Add(k));
			Tests.Play.PlayScene.Explode(z);

			Assert.Equal(new[] { z }, killed);
			Assert.Empty(faults);
		}

		[Fact]
		public void AZombieSpawnedAgainAfterTheReverseSpawnPlaysItsSpawnForwards()
		{
			Zombie z = Object.Instantiate(ZombieCollection.LoadCollection("lm_zombies").zombies[0]);
			z.PlayReverseSpawn();
			PlayerLoop.RunSeconds(1.5f);

			z.PlaySpawn();
			PlayerLoop.RunSeconds(0.5f);
			Assert.True(z.zombieAnimation.IsPlaying("spawn"));
			Assert.Equal(0.5f, z.zombieAnimation["spawn"].normalizedTime, 1);
		}
	}
}
