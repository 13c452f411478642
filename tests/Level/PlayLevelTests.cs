/*
 * Drives the loaded game scene the way a player would: each test opens a level through GameScene,
 * which sets LevelConfig.levelId and runs the loading frame, then may play the intro, touch or
 * drag at world points and step the player loop before checking zombies, goals, energy and the
 * HUD. ZombieAt and ShotsShown read state back out of the live scene, and `faults` and `logs` from
 * GameTest catch anything logged along the way. One test skips the scene and reads every listed
 * level file directly, in the same order the loader reads it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Level
{
	public class PlayLevelTests : GameTest
	{
		// level_03: one area with a goal of 5, 33 cells (66 units) wide, a pillar in the middle; the
		// hero fires from (-30, -15) and zombies stand on the floor (y -16) at grid columns 6, 9, 14,
		// 18, 25 and 29 (x = 2 * column - 32).
		const int Level3 = 3;
		// Along a line from the hero up to the ceiling (y 20) at x -17 and down onto column 14.
		static readonly Vector3 OffTheCeiling = new Vector3(-18.3f, 16.5f, 0f);

		/// <summary>
		/// Matches on grid column rather than position. For example, column 14 is the zombie at x =
		/// 2 * 14 - 32 = -4. Returns null once that zombie is gone, which the firing test relies
		/// on.
		/// </summary>
		static Zombie ZombieAt(int column)
		{
			return Object.FindObjectsOfType<Zombie>().FirstOrDefault(z => z.point.x == column);
		}

		/// <summary>
		/// Counts only the active children of the shot counter, so icons it has hidden drop out of
		/// the count.
		/// </summary>
		static int ShotsShown()
		{
			return GameScene.hud.shotCounter.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
		}

		[Fact]
		public void TheSceneStartLoadsTheLevelChosenInTheConfigAndHandsItTheHud()
		{
			// Level 101 is expected to load as a single screen with four zombies and two shots
			// shown.
			LevelManager m = GameScene.Open(101);

			Assert.Same(GameScene.hud, m.hud);
			Assert.True(m.singleScreen);
			Assert.Equal(4, Object.FindObjectsOfType<Zombie>().Length);
			Assert.Equal(2, ShotsShown());
			// No shot left: no bullet shown, none marked as the next.
			GameScene.hud.shotCounter.SetShots(0);
			Assert.Equal(0, ShotsShown());
			// With no shots left, restart is offered and rewind is not.
			Assert.True(GameScene.hud.restartButton.gameObject.activeSelf);
			Assert.False(GameScene.hud.rewindButton.gameObject.activeSelf);
			Assert.Empty(faults);
		}

		[Fact]
		public void EveryLevelOfTheDirectoryReadsBackWithItsSettingsAndConstructs()
		{
			LevelsDirectory directory = LevelsDirectory.LoadDirectory();
			// Covers the main levels, the single levels and all three levels of each gate.
			IEnumerable<LevelInfo> levels = directory.levels.Concat(directory.singleLevels)
				.Concat(directory.gates.SelectMany(g => new[] { g.level0, g.level1, g.level2 }));

			foreach (LevelInfo info in levels)
			{
				TextAsset file = Resources.Load("LevelData/" + info.name) as TextAsset;
				Assert.True(file != null, info.name);
				// The reader is sequential: LevelData consumes the header first, then a one-byte
				// construct count and that many prefab names follow. Reading them in any other
				// order would misparse the file.
				using (BinaryReader reader = new BinaryReader(new MemoryStream(file.bytes)))
				{
					LevelData d = new LevelData(reader);
					// UnityEngine.Object converts to bool as "not null and not destroyed", so each
					// setting must resolve to a real asset. info.name labels the failure.
					Assert.True(d.character && d.themeSettings && d.starSettings && d.bonusSettings && d.spawnManager.difficultySettings, info.name);
					Assert.True(d.spawnManager.zombieGoals.All(g => g.settings && g.settings.zombie), info.name);
					Assert.True(d.spawnManager.zombieSpawns.All(s => s.collection && s.weights && s.spawns.spawnCount > 0), info.name);
					Assert.Equal(d.spawnManager.settings.areas, d.path.collections);
					// Several areas in level_02, level_04, level_05 and the last gate level; a single screen
					// (one area, no goals) in the rest but level_03, one area with goals.
					Assert.Equal(info.levelId == 2 || info.levelId == 4 || info.levelId == 5 || info.levelId == 203, d.spawnManager.settings.areas > 1);
					Assert.Equal(info.levelId == 3, d.overrideSingleScreenSettings);

					int constructs = reader.ReadByte();
					for (int i = 0; i < constructs; i++)
						Assert.True(Resources.Load(LevelsDirectory.prefabsPath + reader.ReadString()) as GameObject, info.name);
				}
			}
		}

		[Fact]
		public void LoadingALevelBuildsItsBoardSpawnsTheFirstWavesAndSpendsALife()
		{
			LevelManager m = GameScene.Open(2);

			// Opening a playable level spends one energy; the unknown-id test checks that energy
			// stays at max.
			Assert.Equal(_TEMP_Progress.energy.maxEnergy - 1, _TEMP_Progress.energy.energy);
			// The floor and the end walls are solid.
			RaycastHit hit;
			// Layer mask 1 is the Default layer alone, so only the level's solid colliders can
			// stop these rays.
			Assert.True(Physics.Raycast(new Vector3(-20f, 0f, 0f), Vector3.down, out hit, 100f, 1));
			Assert.Equal(-16f, hit.point.y, 3);
			Assert.True(Physics.Raycast(new Vector3(0f, 0f, 0f), Vector3.left, out hit, 100f, 1));
			Assert.Equal(-53f, hit.point.x, 3);
			// One firing stop per area, the hero on the first, the last one's post showing its shots.
			Assert.Equal(3, m.pathPoints.Length);
			Assert.Equal(new Vector3(-52f, -16f, 0f), m.character.transform.position);
			// The final path point's counter lights one lamp per shot left there.
			Assert.Equal(3, m.pathPoints[2].firingPoint.counter.lights.Count(l => l.activeSelf));
			// The first three segments (the first screen) filled, one zombie per spawn cell.
			Assert.Equal(new[] { 6, 9, 14, 18, 25, 29 }, Object.FindObjectsOfType<Zombie>().Select(z => z.point.x).OrderBy(x => x));
			Assert.All(Object.FindObjectsOfType<Zombie>(), z => Assert.Equal(-16f, z.transform.position.y));
			// One zombie goal of 8 on the HUD; 1 + 1 + 3 shots.
			Assert.Single(m.goals);
			Assert.Equal("0/8", GameScene.hud.goals.goalImages[0].goalText.text);
			Assert.False(GameScene.hud.goals.goalImages[1].gameObject.activeSelf);
			Assert.Equal(5, ShotsShown());
			Assert.Equal("Day 2", GameScene.hud.goalSummary.levelInstructions.text);
			Assert.Equal("8", GameScene.hud.goalSummary.goalImages[0].goalText.text);

			// The top bar stays hidden until Introduce has run its three seconds of intro.
			Assert.False(GameScene.hud.topBar.visible);
			GameScene.Introduce();
			Assert.True(GameScene.hud.topBar.visible);
			Assert.False(GameScene.hud.goalSummary.gameObject.activeSelf);
			Assert.Empty(faults);
		}

		[Fact]
		public void DecorationsOfSpritesNarrowerThanACellHangOnTheLevelsBlocks()
		{
			LevelManager m = GameScene.Open(Level3);
			// With the default 100 pixels per unit, a 50-pixel sprite is 0.5 units wide, narrower
			// than a 2-unit cell.
			Sprite small = Sprite.Create(null, new Rect(0f, 0f, 50f, 50f), new Vector2(0.5f, 0.5f));
			HangingSolidDecoration solid = ScriptableObject.CreateInstance<HangingSolidDecoration>();
			solid.items = new[] { small };
			solid.CreateData(m);
			HangingDecoration hanging = ScriptableObject.CreateInstance<HangingDecoration>();
			hanging.items = new[] { new HangingDecorationItem { sprite = small } };
			hanging.CreateData(m);

			Assert.NotEqual(0, GameObject.Find("hangingsSolid").transform.childCount);
			Assert.NotEqual(0, GameObject.Find("hangings").transform.childCount);
			Assert.Empty(faults);
		}

		[Fact]
		public void AnUnknownLevelIdLogsAWarningAndLoadsNothing()
		{
			LevelManager m = GameScene.Open(999);
			// Ten further frames give loading time to log its warning; the check matches the
			// logged text exactly.
			PlayerLoop.RunFrames(10);

			Assert.Contains("Warning: Level id is does not exist!", logs);
			Assert.Null(m.character);
			Assert.Empty(Object.FindObjectsOfType<Zombie>());
			Assert.Equal(_TEMP_Progress.energy.maxEnergy, _TEMP_Progress.energy.energy);
			Assert.Empty(faults);
		}

		[Fact]
		public void AHeldDragAimsAPathThatBouncesAndMarksTheZombiesItWouldHit_DraggingBackOntoTheHeroCancels()
		{
			LevelManager m = GameScene.Open(Level3);
			GameScene.Introduce();

			// The finger is put down but never lifted, so the aim path stays up for the checks
			// that follow.
			GameScene.Touch(OffTheCeiling, TouchPhase.Began);
			PlayerLoop.RunFrames(10);

			Zombie marked = ZombieAt(14);
			Assert.Same(marked.highlightMaterial, marked.meshRenderer.sharedMaterial);
			Assert.Equal("+1", marked.pointDisplay.text.text);
			Assert.True(marked.pointDisplay.gameObject.activeSelf);
			Assert.Equal(1, m.zombieGoals[0].highlightedPoints);
			// The zombies under the rising part of the path are not marked.
			Assert.NotSame(ZombieAt(6).highlightMaterial, ZombieAt(6).meshRenderer.sharedMaterial);
			Assert.NotSame(ZombieAt(9).highlightMaterial, ZombieAt(9).meshRenderer.sharedMaterial);

			// (-30, -14) is one unit above the hero's firing point (-30, -15). Releasing there
			// cancels: no bullet is fired and all three shots stay.
			GameScene.Touch(new Vector3(-30f, -14f, 0f), TouchPhase.Moved);
			PlayerLoop.Step();
			GameScene.Touch(new Vector3(-30f, -14f, 0f), TouchPhase.Ended);
			PlayerLoop.RunFrames(5);

			Assert.False(m.character.touched);
			Assert.NotSame(marked.highlightMaterial, marked.meshRenderer.sharedMaterial);
			Assert.Empty(BulletBase.activeBullets);
			Assert.Equal(3, m.shotsRemaining);
			Assert.Empty(faults);
		}

		[Fact]
		public void AReleaseAfterHalfASecondFiresABulletThatBouncesAndKillsTheZombieOnItsPath()
		{
			LevelManager m = GameScene.Open(Level3);
			GameScene.Introduce();

			// The one-second hold passes the half-second threshold, so release fires and shots
			// drop from 3 to 2.
			GameScene.Drag(1f, OffTheCeiling);

			Assert.Single(BulletBase.activeBullets);
			Assert.Equal(2, m.shotsRemaining);
			PlayerLoop.RunSeconds(5f);

			Assert.Empty(BulletBase.activeBullets);
			Assert.False(m.turnInProgress);
			// The zombie at column 14 (x -4) is gone, leaving five of six, and the goal text moves
			// to 1/5.
			Assert.Null(ZombieAt(14));
			Assert.Equal(5, Object.FindObjectsOfType<Zombie>().Length);
			Assert.Equal(1, m.zombieGoals[0].count);
			Assert.Equal("1/5", GameScene.hud.goals.goalImages[0].goalText.text);
			// The HUD shows two shots, matching shotsRemaining.
			Assert.Equal(2, ShotsShown());
			Assert.Empty(faults);
		}

		[Fact]
		public void ATapShorterThanHalfASecondFiresNothing()
		{
			LevelManager m = GameScene.Open(Level3);
			GameScene.Introduce();

			// The 0.3 s hold is under half a second, and the extra second gives any bullet time to
			// appear.
			GameScene.Drag(0.3f, OffTheCeiling);
			PlayerLoop.RunSeconds(1f);

			Assert.Empty(BulletBase.activeBullets);
			Assert.Equal(3, m.shotsRemaining);
			// All six zombies stand and the shot count stays at 3.
			Assert.Equal(6, Object.FindObjectsOfType<Zombie>().Length);
			Assert.Equal(3, ShotsShown());
			Assert.Empty(faults);
		}
	}
}
