using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Rest
{
	public class LevelEditorTests : RestTest
	{
		// A level of the given areas: 11-column segments, two more than areas, 20 rows, 2 units a cell.
		static LevelBaseSettings Level(int areas)
		{
			LevelBaseSettings s = ScriptableObject.CreateInstance<LevelBaseSettings>();
			s.areas = areas;
			s.name = "editor_" + areas;
			return s;
		}

		static GridPoint P(int x, int y)
		{
			return new GridPoint(x, y);
		}

		[Fact]
		public void TheEditorsCopyOfALevelKeepsItsGoalsAndZombiesWhileTheReskinIsOn()
		{
			DyingLightReskin.isActive = true;
			LevelData saved = new LevelData(new BinaryReader(new MemoryStream(Resources.Load<TextAsset>("LevelData/level_01").bytes)));
			LevelData copy = new LevelData(saved);

			Assert.Equal("Zombie_01_DL", saved.spawnManager.zombieGoals[0].settings.name);
			Assert.Same(saved.spawnManager.zombieGoals[0].settings, copy.spawnManager.zombieGoals[0].settings);
			Assert.Same(saved.spawnManager.zombieSpawns[0].collection, copy.spawnManager.zombieSpawns[0].collection);
		}

		[Fact]
		public void TheEditorsCopyOfALevelAndTheDirectoryItBuildsStandOnTheirOwn()
		{
			StartUp.Services();
			LevelsDirectory game = _TEMP_Progress.levelsDirectory;

			// The editor's working copy of a saved level: same cells and settings, edits stay its own.
			LevelData saved = new LevelData(new BinaryReader(new MemoryStream(Resources.Load<TextAsset>("LevelData/level_01").bytes)));
			LevelData copy = new LevelData(saved);
			Assert.Equal(saved.grid.gridSpaces, copy.grid.gridSpaces);
			Assert.Same(saved.character, copy.character);
			Assert.Same(saved.spawnManager.settings, copy.spawnManager.settings);
			GridPoint cell = P(copy.grid.width / 2, copy.grid.height - 1);
			GridSpaceOrientation block = saved.grid[cell] == GridSpaceOrientation.None ? GridSpaceOrientation.All : GridSpaceOrientation.None;
			bool spawn = !saved.spawnManager.zombieSpawns[0].spawns[P(30, 19)];
			copy.grid[cell] = block;
			copy.spawnManager.zombieSpawns[0].spawns[P(30, 19)] = spawn;
			Assert.NotEqual(block == GridSpaceOrientation.None, saved.grid[cell] == GridSpaceOrientation.None);
			Assert.NotEqual(spawn, saved.spawnManager.zombieSpawns[0].spawns[P(30, 19)]);

			// Saved to a file it reads back with its margin of five cells each side.
			string file = Path.Combine(dataDir, "level_edited.bytes");
			using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
				copy.Serialize(writer);
			LevelData back = new LevelData(new BinaryReader(File.OpenRead(file)));
			Assert.Equal(copy.grid.width + 10, back.grid.width);
			Assert.Equal(block == GridSpaceOrientation.None, back.grid[P(cell.x + 5, cell.y + 5)] == GridSpaceOrientation.None);
			Assert.Equal(spawn, back.spawnManager.zombieSpawns[0].spawns[P(30, 19)]);

			LevelEditorData editor = new LevelEditorData { startingArea = 1, startingPoint = 2, selections = new LevelSettingsSelections { indices = new[] { 3, 4 } } };
			LevelEditorData editorCopy = new LevelEditorData(editor);
			editorCopy.selections.indices[0] = 9;
			Assert.Equal((1, 2, 3), (editorCopy.startingArea, editorCopy.startingPoint, editor.selections.indices[0]));

			// A directory filled by the editor organizes its levels and gates by id once loaded.
			LevelsDirectory dir = ScriptableObject.CreateInstance<LevelsDirectory>();
			dir.Create(game.levels, game.singleLevels, game.gates, game.defaultFriends, new AlternateLevelGroup[0], game.defaultUserImage, 2f,
				game.organizedThemeMenuSettings.Values.ToArray(), game.organizedCharacterMenuSettings.Values.ToArray());
			dir.Load(new ObfuscatedFile("editor_directory"), true);
			Assert.Equal(2f, dir.version);
			Assert.Equal("Default", dir.levelGroup);
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 101, 102, 103, 104, 201, 202, 203 }, dir.organizedLevels.Keys.OrderBy(k => k).ToArray());
			Assert.Equal(1, dir.organizedLevels[2].index);
			Assert.Equal(-1, dir.organizedLevels[102].index);
			Assert.Equal("gate_01_1", dir.organizedGates[2].level1.name);
			dir.LoadLevel(null, 999);
			Assert.Equal(1, Logged("Level id is does not exist!"));
			NoFaults();
		}

		[Fact]
		public void ASelectionMovesTheBlocksAndSpawnsUnderItAndSpawnsKeepTheirCellsWhenTheLevelChanges()
		{
			LevelBaseSettings level = Level(1);
			Grid grid = new Grid(level.width, level.height);
			grid[P(3, 2)] = GridSpaceOrientation.All;
			LevelSpawns spawns = new LevelSpawns(level);
			spawns[P(2, 1)] = true;
			spawns[P(4, 3)] = true;
			spawns[P(20, 5)] = true;

			// Dragged from (5, 3) to (2, 1): the selection spans both ways from its anchor.
			GridSelection sel = new GridSelection(P(5, 3));
			sel.Update(P(2, 1));
			Assert.Equal((P(2, 1), P(5, 3), 4, 3), (sel.start, sel.end, sel.width, sel.height));
			Assert.Equal(sel, new GridSelection(sel.GetBounds(level.width, level.height, level.scale), level.width, level.height, level.scale));

			// Moved ten cells right and two up: blocks and spawns together, into the next segment.
			GridSelection moved = grid.ShiftSelection(sel, 10, 2, false);
			spawns.MoveSelection(sel, moved, false);
			Assert.Equal(GridSpaceOrientation.None, grid[P(3, 2)]);
			Assert.NotEqual(GridSpaceOrientation.None, grid[P(13, 4)]);
			Assert.False(spawns[P(2, 1)] || spawns[P(4, 3)]);
			Assert.True(spawns[P(12, 3)] && spawns[P(14, 5)]);
			Assert.Equal((0, 3), (spawns.SegmentSpawnCount(0), spawns.SegmentSpawnCount(1)));

			// Copied back; a move off the grid is refused and changes nothing.
			spawns.MoveSelection(moved, sel, true);
			Assert.True(spawns[P(2, 1)] && spawns[P(12, 3)]);
			Assert.Equal(moved, grid.ShiftSelection(moved, 25, 0, false));
			spawns.MoveSelection(moved, moved.GetShiftedSelection(25, 0), false);
			Assert.Equal(5, spawns.spawnCount);

			// The level grows by an area: every spawn stays on its cell.
			spawns[P(25, 7)] = true;
			spawns.settings = Level(2);
			Assert.Equal(4, spawns.segmentCount);
			Assert.True(new[] { P(2, 1), P(4, 3), P(12, 3), P(14, 5), P(20, 5), P(25, 7) }.All(p => spawns[p]));
			Assert.Equal(6, spawns.spawnCount);

			// Its second segment cut out again: the spawns there go, those after it close up.
			spawns.RemoveSections(Level(1), new[] { 1 });
			Assert.True(spawns[P(2, 1)] && spawns[P(4, 3)] && spawns[P(14, 7)]);
			Assert.Equal(3, spawns.spawnCount);
			NoFaults();
		}

		[Fact]
		public void TheHerosPathKeepsItsLegsUprightWhenAPointIsDraggedAndItsPointsWhenALaterAreaIsCut()
		{
			// Three areas; the hero climbs three rows from the first to the second and comes down again.
			PlayerPath path = new PlayerPath(Level(3));
			path[1, 0] = 3;
			PlayerMovePath move = path.GetMovePath(0, 0, 0);
			Assert.Equal(4, move.points);

			// The walk on top dragged 2 to the right: the climb up to it moves along.
			move[2] = move[2] + new Vector3(2f, 0f, 0f);
			Assert.Equal(move[2].x, move[1].x);

			// The third area cut out: the first path's points stay where they were.
			Vector3[] before = { move[1], move[2] };
			path.RemoveSegments(Level(2), new[] { 2 });
			move = path.GetMovePath(0, 0, 0);
			Assert.Equal(before, new[] { move[1], move[2] });
			NoFaults();
		}

		[Fact]
		public void TheAnalysisWeighsEachSpawnCellByTheBouncesAShotFromTheFiringPointNeedsToReachIt()
		{
			// One area: 33 x 20 spawn cells over a 66 x 40 block grid with a pillar 6 wide and 25 high
			// in the middle (x -3..3, up to y 5). The hero fires from the bottom-left cell (1, 0).
			LevelBaseSettings level = Level(1);
			Grid grid = new Grid(level.physicalWidth, level.physicalHeight);
			for (int x = 30; x < 36; x++)
				for (int y = 0; y < 25; y++)
					grid[P(x, y)] = GridSpaceOrientation.All;
			PlayerPath path = new PlayerPath(level);
			LevelSpawns spawns = new LevelSpawns(level);
			spawns[P(5, 0)] = true;   // in plain view of the hero
			spawns[P(20, 0)] = true;  // behind the pillar
			spawns[P(22, 15)] = true; // above it, in view

			LevelAnalysis analysis = new LevelAnalysis(new GameObject("Level").transform, level, grid, path);

			Assert.Empty(Object.FindObjectsOfType<BoxCollider>()); // what it built is gone again
			FiringPoint f = Assert.Single(Assert.Single(Assert.Single(analysis.areas).permutations).firingPoints);
			Assert.Equal(GridUtils.PointToIndex(level.width, level.height, P(1, 0)), f.index);
			Assert.Equal(1f, f.mostShotsWeights.Max());
			FiringPointWeights w = spawns.CalculateFiringPointWeights(f, 0); // one a segment
			Assert.Equal(1f, Assert.Single(w[0]));
			Assert.InRange(Assert.Single(w[1]), 0.01f, 0.5f);
			Assert.Equal(1f, Assert.Single(w[2]));

			Assert.False(analysis.Draw());
			analysis.areaDrawIndex = 0;
			Assert.True(analysis.Draw());
			NoFaults();
		}

		[Fact]
		public void ThePhysicsSimulationKnocksTheBoxToTheWallAndPlaysItBack()
		{
			// A 10 x 5 room walled all round, a box in cell (6, 2), a shot fired right from (2, 2).
			Grid grid = new Grid(10, 5);
			for (int x = 0; x < 10; x++)
				for (int y = 0; y < 5; y++)
					if (x == 0 || y == 0 || x == 9 || y == 4)
						grid[P(x, y)] = GridSpaceOrientation.All;
			LevelSettings level = new GameObject("Level").AddComponent<LevelSettings>();
			level.grid = grid;
			GridPhysicsBox box = Add<GridPhysicsBox>(level, "Box");
			Vector3 start = GridUtils.PositionAtPoint(10, 5, P(6, 2));
			box.transform.localPosition = start;
			GridPhysicsPoint shot = new GameObject("Shot").AddComponent<GridPhysicsPoint>();
			PhysicsSimulator sim = new GameObject("Simulator").AddComponent<PhysicsSimulator>();

			// Directions are fixed-point: unitsPerTick is one cell a second, the shot flies 400 times that.
			shot.Fire(GridPhysicsObject.unitsPerTick, 0, P(2, 2));
			sim.Init(level);
			sim.Simulate(shot);

			int done = 0;
			sim.Playback(() => done++);
			PlayerLoop.RunSeconds(0.1f);
			Assert.Equal(start, box.transform.position); // the shot is still on its way
			PlayerLoop.RunSeconds(0.2f);
			Assert.Equal(GridUtils.PositionAtPoint(10, 5, P(8, 2)), box.transform.position);
			Assert.Equal(0, done);
			PlayerLoop.RunSeconds(4f);
			Assert.Equal(1, done);
			Assert.Equal(GridUtils.PositionAtPoint(10, 5, P(8, 2)), box.transform.position);
			Assert.InRange(shot.transform.position.x, -4f, 3f);
			Assert.Equal(0f, shot.transform.position.y, 3);
			NoFaults();
		}

		static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.True((expected - actual).magnitude < 0.02f, expected + " != " + actual);
		}

		[Fact]
		public void TheMapLayoutSamplesLevelAndGatePointsAlongItsPathsAndPathsInterpolateThroughTheirPoints()
		{
			StartUp.Services();
			UILevelLayout layout = new GameObject("Levels").AddComponent<UILevelLayout>();
			layout.transform.position = new Vector3(100f, 0f, 0f);
			layout.segments = new LevelPathSegment[0];
			PathLayout path = Add<PathLayout>(layout, "Path");
			path.transform.localPosition = new Vector3(50f, 20f, 0f);

			// An L of 900 across and 300 up; a point added runs on along the last leg, and at least
			// three always stay.
			path[1] = new Vector2(900f, 0f);
			path[2] = new Vector2(900f, 300f);
			path.AddPoint();
			Assert.Equal(new Vector2(900f, 302f), path[3]);
			path.RemovePoint();
			path.RemovePoint();
			Assert.Equal(3, path.pointCount);
			Assert.Equal(1200f, path.MeasureLength());

			// Levels 1 to 3 and the gate before level 3: four points evenly along the path.
			layout.FindSegments();
			LevelPathSegment segment = Assert.Single(layout.segments);
			Assert.Same(path, segment.path);
			segment.start = 1;
			segment.end = 3;
			layout.SampleSegment(0);
			Assert.Equal(new[] { LevelPathSegmentPointType.LEVEL, LevelPathSegmentPointType.LEVEL, LevelPathSegmentPointType.GATE, LevelPathSegmentPointType.LEVEL },
				segment.points.Select(p => p.type).ToArray());
			Near(new Vector2(50f, 20f), segment.points[0].position);
			Near(new Vector2(450f, 20f), segment.points[1].position);
			Near(new Vector2(850f, 20f), segment.points[2].position);
			Near(new Vector2(950f, 320f), segment.points[3].position);

			// A point dragged off the path lands on the path, held in the layout's space.
			segment.MovePoint(layout.transform, 1, new Vector2(650f, 100f));
			Near(new Vector2(550f, 20f), segment.points[1].position);

			// Spline paths pass through their points; times follow x, y or the measured length.
			Vector3[] line = { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f) };
			Assert.Equal(3f, PathUtils.MeasureLength(line, 0.01f), 2);
			Near(new Vector3(1.5f, 0f, 0f), PathUtils.PointOnPath(line, 0.5f));
			Vector3[] even = PathUtils.CreateSmoothedPath(line, 7, 0.01f);
			Assert.Equal(7, even.Length);
			Near(new Vector3(1.5f, 0f, 0f), even[3]);
			Assert.Equal(line[3], even[6]);
			Assert.Equal(4, PathUtils.CreateSmoothedPath(line, 1f, 0.001f).Length);
			Vector3[] corner = { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 0f) };
			Near(corner[1], PathUtils.PointOnPath(corner, 0.5f));

			Vector4[] timed = { Vector4.zero, new Vector4(1f, 3f, 0f, 0f), new Vector4(3f, 4f, 0f, 0f) };
			PathUtils.ComputePointTimes(timed, PathOrientation.X);
			Assert.Equal(new[] { 0f, 1f / 3f, 1f }, timed.Select(p => p.w).ToArray());
			PathUtils.ComputePointTimes(timed, PathOrientation.Y);
			Assert.Equal(new[] { 0f, 0.75f, 1f }, timed.Select(p => p.w).ToArray());
			Near(timed[1], PathUtils.PointOnPath(timed, 0.75f));
			PathUtils.ComputePointTimes(timed, PathOrientation.DISTANCE);
			Assert.InRange(timed[1].w, 0.55f, 0.65f); // 3.2 of the 5.4 or so along the curve
			Assert.Equal(1f, timed[2].w);
			NoFaults();
		}
	}
}
