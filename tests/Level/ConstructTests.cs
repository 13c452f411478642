using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Level
{
	public class ConstructTests : GameTest
	{
		// level_03 (see PlayLevelTests): zombies on the floor (y -16) at columns 6, 9, 14, 18, 25, 29
		// (x = 2 * column - 32), the hero fires from (-30, -15).
		// Up to the ceiling and down onto column 14 (x -4).
		static readonly Vector3 OntoColumn14 = new Vector3(-18.3f, 16.5f, 0f);
		// Up to the ceiling at x -20 and down onto the free floor cell at x -10.
		static readonly Vector3 OntoX10 = new Vector3(-22f, 13f, 0f);

		LevelManager _manager;

		// Opens level_03 past its intro; the hero holds the given bullet, as a character made with it would.
		void Open(string bullet)
		{
			_manager = GameScene.Open(3);
			GameScene.Introduce();
			_manager.character.bulletPrefab = (Resources.Load("Bullets/" + bullet) as GameObject).GetComponent<Bullet>();
		}

		// A construct standing in the level, made as LevelInfo.Load makes the objects of a level file.
		static GameObject Place(string construct, Vector3 position)
		{
			SaveableObject prefab = (Resources.Load(LevelsDirectory.prefabsPath + construct) as GameObject).GetComponent<SaveableObject>();
			SaveableObject obj = Object.Instantiate(prefab);
			obj.transform.position = position;
			obj.OnDeserialized(new[] { obj });
			obj.OnPlay();
			return obj.gameObject;
		}

		static Zombie ZombieAt(int column)
		{
			return Object.FindObjectsOfType<Zombie>().FirstOrDefault(z => z.point.x == column);
		}

		static int[] Standing()
		{
			return Object.FindObjectsOfType<Zombie>().Select(z => z.point.x).OrderBy(x => x).ToArray();
		}

		void AssertKilled(int count)
		{
			Assert.Empty(BulletBase.activeBullets);
			Assert.Equal(count, _manager.zombieGoals[0].count);
			Assert.Equal(count + "/5", GameScene.hud.goals.goalImages[0].goalText.text);
			// No warning, error or exception was logged.
			Assert.Empty(faults);
			Assert.DoesNotContain(logs, l => l.StartsWith("Warning: "));
		}

		[Fact]
		public void AnExplosiveBulletKillsTheZombiesWithinItsRadiusAndNoneBeyond()
		{
			Open("Bullet_Explosive");

			GameScene.Drag(1f, OntoColumn14);
			PlayerLoop.RunSeconds(5f);

			// It bursts (radius 12) on meeting the zombie at column 14 (x -4): x -14 and 4 are within
			// reach, x -20, 18 and 26 beyond.
			Assert.Equal(new[] { 6, 25, 29 }, Standing());
			AssertKilled(3);
		}

		[Fact]
		public void AFlameBulletSetsTheZombieItPassesBurningAndItBurnsToDeath()
		{
			Open("Bullet_Flame");
			Zombie passed = ZombieAt(14);

			GameScene.Drag(1f, OntoColumn14);
			PlayerLoop.RunSeconds(1f);

			// The flame the bullet carries lit the zombie it flew through, which fell burning.
			Assert.True(passed.fire.fireNodes[0].lit);
			Assert.False(passed.gameObject.activeSelf);
			Assert.Equal(1, Flame.activeFlames);
			Assert.Equal(new[] { 6, 9, 18, 25, 29 }, Standing());
			PlayerLoop.RunSeconds(4f);

			Assert.Equal(0, Flame.activeFlames);
			AssertKilled(1);
		}

		[Fact]
		public void ASpawnBulletSplitsOnItsFirstBounceIntoAFanAlongTheWallsNormal()
		{
			Open("Bullet_Spawn");

			GameScene.Drag(1f, OntoColumn14);
			for (int i = 0; i < 100 && BulletBase.activeBullets.Count < 3; i++)
				PlayerLoop.Step();

			// Three bullets 30 degrees apart, centred on straight down off the ceiling; the spawner is gone.
			Bullet[] children = BulletBase.activeBullets.Cast<Bullet>().ToArray();
			Assert.Equal(3, children.Length);
			Assert.All(children, b => Assert.StartsWith("Bullet_01", b.name));
			Assert.All(children, b => Assert.Equal(20f, b.position.y, 3));
			Vector3[] expected = { new Vector3(-0.5f, -0.866f, 0f), Vector3.down, new Vector3(0.5f, -0.866f, 0f) };
			for (int i = 0; i < 3; i++)
				Assert.True(Vector3.Distance(expected[i], children[i].transform.right) < 0.01f, children[i].transform.right.ToString());
			PlayerLoop.RunSeconds(5f);

			// The right one glances off the pillar onto column 14.
			Assert.Equal(new[] { 6, 9, 18, 25, 29 }, Standing());
			AssertKilled(1);
		}

		[Fact]
		public void AnExplosiveBarrelHitByAShotExplodesKillingTheZombiesNextToIt()
		{
			Open("Bullet_01");
			GameObject barrel = Place("Barrel_Explosive", new Vector3(-10f, -16f, 0f));

			GameScene.Drag(1f, OntoX10);
			PlayerLoop.RunSeconds(5f);

			// The shot stops in the barrel, which bursts (radius 7) and is gone: x -14 and -4 are
			// within reach, x -20 and 4 beyond.
			Assert.False(barrel.activeSelf);
			Assert.Equal(2, _manager.shotsRemaining);
			Assert.Equal(new[] { 6, 18, 25, 29 }, Standing());
			AssertKilled(2);
		}

		[Fact]
		public void AnExplosiveIsPushedAwayFromTheSideAShotHitsAndBlowsUpOnceItsHitsAreUsedUp()
		{
			Open("Bullet_01");
			// An explosive above the floor at x -17, between columns 6 (x -20) and 9 (x -14), as a
			// prefab would hold it: a collider on the bullets' activation layer, a body, one hit before
			// it blows, a flash.
			GameObject go = new GameObject("Explosive");
			go.SetActive(false);
			go.layer = 10;
			go.transform.position = new Vector3(-17f, -11f, 0f);
			go.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1.6f, 1f);
			go.AddComponent<Rigidbody>();
			Explosive explosive = go.AddComponent<Explosive>();
			explosive.hits = 1;
			explosive.moveDistance = 1;
			explosive.flash = new GameObject("Flash");
			explosive.flash.transform.SetParent(go.transform, false);
			explosive.flash.SetActive(false);
			go.SetActive(true);

			// The shot from the left goes through it and on: it slides one unit to the right.
			GameScene.Drag(1f, go.transform.position);
			PlayerLoop.RunSeconds(5f);
			Assert.Equal(new Vector3(-16f, -11f, 0f), go.transform.position);
			Assert.Equal(new[] { 6, 9, 14, 18, 25, 29 }, Standing());

			// The next hit blows it: the zombie at x -14 is within its area (3), the one at x -20 not,
			// and its body is thrown off to the right, away from the blast, at 10 (and a tenth more as
			// the ragdoll lets go).
			Zombie near = ZombieAt(9);
			GameScene.Drag(1f, go.transform.position);
			PlayerLoop.RunSeconds(5f);
			Assert.True(go == null);
			Assert.Equal(new[] { 6, 14, 18, 25, 29 }, Standing());
			Vector3 thrown = near.ragdoll.GetComponentsInChildren<Rigidbody>().Select(r => r.velocity).First(v => v != Vector3.zero);
			Assert.True(thrown.x > 0f && Mathf.Abs(thrown.magnitude - 11f) < 0.01f, thrown.ToString());
			AssertKilled(1);
		}

		[Fact]
		public void ACrateLitByAFlameBulletBurstsIntoFlameThatBurnsTheZombieBesideIt()
		{
			Open("Bullet_Flame");
			Place("Crate_Fire", new Vector3(-10f, -16f, 0f));

			GameScene.Drag(1f, OntoX10);
			PlayerLoop.RunSeconds(1.5f);

			// The crate's fire (8 wide, 2 s) reaches x -14, not x -4 or -20, and that zombie burns too.
			Assert.Equal(2, Flame.activeFlames);
			Assert.Equal(new[] { 6, 14, 18, 25, 29 }, Standing());
			PlayerLoop.RunSeconds(4f);

			Assert.Equal(0, Flame.activeFlames);
			AssertKilled(1);
		}
	

		// A body (no gravity) holding a construct node that fires the given nodes, as a scene wires them.
		static T Node<T>(string name, params ConstructNode[] attached) where T : ConstructNode
		{
			GameObject go = new GameObject(name);
			go.AddComponent<BoxCollider>();
			go.AddComponent<Rigidbody>().useGravity = false;
			T node = go.AddComponent<T>();
			node.attachedNodes = attached;
			return node;
		}

		[Fact]
		public void AForceNodeFiresItsAttachedNodesOnceItsImpulseOrItsTimedForceIsDone()
		{
			// A half-second push fires a kick (an impulse), which fires a bump.
			ForceNode bump = Node<ForceNode>("Bump");
			bump.force = Vector3.up;
			ForceNode kick = Node<ForceNode>("Kick", bump);
			kick.force = Vector3.right;
			ForceNode push = Node<ForceNode>("Push", kick);
			push.force = Vector3.right;
			push.forceDuration = 0.5f;
			Rigidbody pushed = push.GetComponent<Rigidbody>();

			push.Activate();
			PlayerLoop.RunSeconds(0.25f);
			Assert.Equal(Vector3.zero, kick.GetComponent<Rigidbody>().velocity);
			PlayerLoop.RunSeconds(0.5f);
			Vector3 pushedBy = pushed.velocity;
			PlayerLoop.RunSeconds(2f);

			Assert.Equal(pushedBy, pushed.velocity);
			Assert.Equal(Vector3.right, kick.GetComponent<Rigidbody>().velocity);
			Assert.Equal(Vector3.up, bump.GetComponent<Rigidbody>().velocity);
		}

		[Fact]
		public void AWallCrawlerStopsAfterItsDistanceAndFiresItsAttachedNodes()
		{
			new GameObject("Floor").AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 1f);
			ForceNode bump = Node<ForceNode>("Bump");
			bump.force = Vector3.up;
			WallCrawlerNode crawler = Node<WallCrawlerNode>("Crawler", bump);
			crawler.transform.position = new Vector3(0f, 1f, 0f);
			crawler.distance = 2f;
			crawler.moveSpeed = 4f;

			crawler.Activate();
			PlayerLoop.RunSeconds(1f);
			Vector3 stop = crawler.transform.position;
			PlayerLoop.RunSeconds(1f);

			Assert.InRange(stop.x, 2f, 2.1f);
			Assert.Equal(stop, crawler.transform.position);
			Assert.Equal(Vector3.up, bump.GetComponent<Rigidbody>().velocity);
			Assert.Empty(faults);
		}

		[Fact]
		public void APlatformOneWideGrowsToFiveTallAtMost()
		{
			// A platform sized in the scene, woken with one mesh per height for width 1.
			GameObject go = new GameObject("Platform");
			go.SetActive(false);
			Platform platform = go.AddComponent<Platform>();
			platform.meshesWidth1 = Enumerable.Range(1, 5).Select(h => new Mesh()).ToArray();
			platform.height = 6;
			go.SetActive(true);

			Assert.Empty(faults);
			Assert.Same(platform.meshesWidth1[4], go.GetComponent<MeshFilter>().sharedMesh);
			Assert.Equal(new Vector3(1f, 5f, 4f), go.GetComponent<BoxCollider>().size);
		}
		[Fact]
		public void AnEndlessMoveStartedByAShotAndRewoundRunsOnceAtItsSpeedWhenShotAgain()
		{
			// A platform that a shot sets sliding right, 4 units in 4 s, over and over.
			MovingPlatform platform = new GameObject("MovingPlatform").AddComponent<MovingPlatform>();
			platform.moveType = PlatformMoveType.HORIZONTAL;
			platform.moveAmount = 4;
			platform.moveSettings = GameScene.Timing(4f, GoKitLite.LoopType.Loop, -1);
			platform.rotateSettings = GameScene.Timing(1f);
			platform.bulletActivate = true;
			platform.fillMeshes = new[] { new Mesh() };
			platform.leftMesh = platform.rightMesh = platform.leftTrackMesh = platform.rightTrackMesh = platform.middleTrackMesh = new Mesh();
			platform.sounds = ScriptableObject.CreateInstance<SoundCollection>();
			platform.sounds.soundEffects = new SoundEffect[0];
			platform.OnPlay();

			platform.StartTurn();
			platform.Hit(new BulletHitInfo());
			PlayerLoop.RunSeconds(1f);
			platform.Rewind();
			Assert.Equal(0f, platform.transform.position.x);

			// Shot again it holds still 1.75 s, then slides half a unit in half a second.
			platform.Hit(new BulletHitInfo());
			PlayerLoop.RunSeconds(2.25f);
			Assert.InRange(platform.transform.position.x, 0.4f, 0.6f);
		}
		[Fact]
		public void AFastPhysicsBulletWhoseNextStepReachesAWallIsStoppedAgainstItsFace()
		{
			Open("Bullet_01");
			// Behind the level (z 50): a wall whose face is at x 1.5, and a ball (radius 0.5) fired
			// from x 0 along x at 30.
			GameObject wall = new GameObject("Wall");
			wall.transform.position = new Vector3(2f, 0f, 50f);
			wall.AddComponent<BoxCollider>();
			GameObject go = new GameObject("Ball");
			go.AddComponent<SphereCollider>();
			go.AddComponent<Rigidbody>();
			BulletPhysics ball = go.AddComponent<BulletPhysics>();
			ball.trail = new GameObject("Trail").transform;
			ball.force = 30f;
			ball.duration = 10f;
			ball.Fire(new Vector3(-1f, 0f, 50f), Vector3.right, new Bounds(new Vector3(0f, 0f, 50f), Vector3.one * 100f));

			// The engine's step (the stand-in moves no body) takes it 0.6 on, to x 0.6; the sweep over
			// the next step meets the wall 0.4 further on.
			go.transform.position = new Vector3(0.6f, 0f, 50f);
			PlayerLoop.RunSeconds(0.1f);

			Assert.Equal(1f, go.transform.position.x, 3);
		}
	}
}
