/*
 * Tests how killed zombies credit zombie goals through the point manager, how rampage doubles a
 * kill and rewind takes back one turn's credit, how an aimed bullet path marks the zombies it
 * crosses, and how input wrappers follow the host's touches. Each test builds its objects with
 * PlayScene instead of loading a level. The rampage switch is static and outlives teardown, so it
 * is cleared both before and after every test, which keeps the rampage test's setting out of the
 * others.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests.Play
{
	public class GoalsAndInputTests : GameTest
	{
		public GoalsAndInputTests()
		{
			LevelState.SetRampage(false);
		}

		public override void Dispose()
		{
			// Cleared again here because one test turns rampage on and the flag would otherwise
			// carry into the next test.
			LevelState.SetRampage(false);
			base.Dispose();
		}

		[Fact]
		public void KilledZombieFliesItsPointToItsGoalWhichCompletesAtItsTarget()
		{
			Zombie first = PlayScene.Zombie("zombie_basic", Vector3.zero);
			Zombie other = PlayScene.Zombie("zombie_armored", new Vector3(5f, 0f, 0f));
			Zombie second = PlayScene.Zombie("zombie_basic", new Vector3(10f, 0f, 0f));
			// The goal needs 2 kills of first's kind; other is a different model and must not
			// count toward it.
			ZombieGoal goal = PlayScene.Goal(first, 2);
			UIPointManager points = PlayScene.Points(goal);
			// With a goal icon present, a kill's point travels as a label and is only counted when
			// it arrives.
			UIGoalImage image = PlayScene.GoalImage(goal, points);
			// What LevelManager.OnKillZombie hands each kill on to.
			foreach (Zombie z in new[] { first, other, second })
				z.onKilled = points.KillZombie;

			PlayScene.Explode(first);
			Assert.False(first.gameObject.activeSelf);
			Assert.Equal(1, goal.points);
			Assert.Equal(1, points.activePoints);
			Assert.Equal(0, goal.count); // counted when the label lands
			PlayerLoop.RunSeconds(1f);
			Assert.Equal(0, points.activePoints);
			Assert.Equal(1, goal.count);
			Assert.False(goal.complete);
			Assert.Equal("1/2", image.goalText.text);

			// An armored kill matches no goal, so both points and count stay at 1 after it.
			PlayScene.Explode(other);
			PlayerLoop.RunSeconds(1f);
			Assert.Equal(1, goal.points);
			Assert.Equal(1, goal.count);

			// The second basic kill raises count to 2 of the 2 needed, completing the goal, and
			// the check mark turns fully opaque.
			PlayScene.Explode(second);
			PlayerLoop.RunSeconds(1f);
			Assert.Equal(2, goal.count);
			Assert.True(goal.complete);
			Assert.Equal(1f, image.checkMark.color.a);
		}

		[Fact]
		public void AZombieModelWithoutAHeadIsKilledAndCountedLikeAnyOther()
		{
			// false builds the model with no head transform.
			Zombie z = PlayScene.Zombie("zombie_basic", Vector3.zero, false);
			ZombieGoal goal = PlayScene.Goal(z, 2);
			UIPointManager points = PlayScene.Points(goal);
			z.onKilled = points.KillZombie;

			PlayScene.Explode(z);
			Assert.False(z.gameObject.activeSelf);
			Assert.Equal(1, goal.count);
			// Killing a headless model must log no error or exception.
			Assert.Empty(faults);
		}

		[Fact]
		public void RampageKillCountsDoubleAndRewindTakesBackOnlyThatTurn()
		{
			Zombie a = PlayScene.Zombie("zombie_basic", Vector3.zero);
			Zombie b = PlayScene.Zombie("zombie_basic", new Vector3(5f, 0f, 0f));
			ZombieGoal goal = PlayScene.Goal(a, 3);
			UIPointManager points = PlayScene.Points(goal); // no goal icon: credited at once
			a.onKilled = b.onKilled = points.KillZombie;

			PlayScene.Explode(a);
			Assert.Equal(1, goal.count);

			// StartTurn marks the point Rewind returns to, so the kill made before it stays
			// credited.
			goal.StartTurn();
			LevelState.SetRampage(true);
			PlayScene.Explode(b);
			// Rampage counts this kill as 2: count goes 1 + 2 = 3, reaching the 3 needed, while
			// rawCount counts the actual kills, 1 + 1 = 2.
			Assert.Equal(3, goal.count);
			Assert.Equal(2, goal.rawCount);
			Assert.True(goal.complete);

			// Rewind removes only the rampage turn's credit, so count and rawCount fall back to 1
			// and the goal is incomplete again.
			goal.Rewind();
			Assert.Equal(1, goal.count);
			Assert.Equal(1, goal.rawCount);
			Assert.False(goal.complete);
		}

		[Fact]
		public void AimedPathTargetsExactlyTheZombiesItCrosses()
		{
			// near and far lie on the aimed line along x; above sits 3 units off it; behindWall
			// lies past the wall at x 15.
			Zombie near = PlayScene.Zombie("zombie_basic", new Vector3(5f, 0f, 0f));
			Zombie far = PlayScene.Zombie("zombie_basic", new Vector3(10f, 0f, 0f));
			Zombie above = PlayScene.Zombie("zombie_basic", new Vector3(7f, 3f, 0f));
			Zombie behindWall = PlayScene.Zombie("zombie_basic", new Vector3(20f, 0f, 0f));
			var wall = new GameObject("wall").AddComponent<BoxCollider>();
			wall.transform.position = new Vector3(15f, 0f, 0f);
			wall.size = new Vector3(1f, 10f, 10f);
			ZombieGoal goal = PlayScene.Goal(near, 5);
			UIPointManager points = PlayScene.Points(goal);

			var settings = ScriptableObject.CreateInstance<BulletMoveSettingsForce>();
			settings.velocity = 20f;
			settings.bounces = 1;
			settings.collisionMask = 1;
			settings.terminateMask = 1;
			settings.pathMaterial = new Material((Shader)null);
			var bulletObject = new GameObject("bullet");
			Bullet bullet = bulletObject.AddComponent<Bullet>();
			bullet.zombieNodes = new BulletNode[] { bulletObject.AddComponent<BulletZombieKillNode>() };
			var spawner = new GameObject("spawner").transform;

			BulletPathDrawer path = settings.GetPathDrawer(spawner, bullet, points);
			// Draws the path from the origin along +x; drawing it is what marks zombies as
			// targeted.
			path.Draw(Vector3.zero, new Vector3(1f, 0f, 0f));

			Assert.True(near.targeted);
			Assert.True(far.targeted);
			Assert.False(above.targeted);
			Assert.False(behindWall.targeted);
			// The path's first hit is the wall, which is why the zombie at x 20 is never reached.
			Assert.Equal(wall, path.points[0].hit.collider);

			points.UpdateTargetedZombies();
			// Both targeted zombies are of the goal's kind, so 2 points are highlighted; each
			// targeted zombie gets a "+1" label and an untargeted one gets none.
			Assert.Equal(2, goal.highlightedPoints);
			Assert.Equal("+1", near.pointDisplay.text.text);
			Assert.Null(above.pointDisplay);

			points.ClearTargetedZombies();
			Assert.False(near.targeted || far.targeted);
		}

		[Fact]
		public void InputWrapperReportsBeganHeldEndedFromTheHostsTouches()
		{
			// Resets the static initialized flag so Initialize builds two fresh wrappers.
			InputState.Clear();
			InputManager.Initialize(2);
			var cam = new GameObject("camera");
			cam.AddComponent<Camera>();
			InputCamera inputCamera = cam.AddComponent<InputCamera>();
			inputCamera.catchAllInputs = true;
			inputCamera.allowedInputs = 2;
			inputCamera.horizontalSwiping = true;
			PlayerLoop.Step();
			InputWrapper first = InputManager.inputs[0];
			InputWrapper second = InputManager.inputs[1];

			PlayerLoop.SetTouches(Touch(7, 100f, TouchPhase.Began));
			PlayerLoop.Step();
			Assert.Equal(InputPhase.BEGAN, first.inputPhase);
			Assert.Equal(7, first.fingerId);

			PlayerLoop.Step(); // the finger stays down
			Assert.Equal(InputPhase.HELD, first.inputPhase);
			Assert.Equal(SwipePhase.NONE, first.swipePhase);

			// 100 px at 320 dpi is past the swipe tolerance; a second finger takes the next wrapper.
			PlayerLoop.SetTouches(Touch(7, 200f, TouchPhase.Moved), Touch(9, 500f, TouchPhase.Began));
			PlayerLoop.Step();
			Assert.Equal(InputPhase.HELD, first.inputPhase);
			// The delta is the x move from 100 to 200 between steps.
			Assert.Equal(new Vector2(100f, 0f), first.deltaPosition);
			Assert.Equal(SwipePhase.SWIPERIGHT, first.swipePhase);
			Assert.Equal(InputPhase.BEGAN, second.inputPhase);
			Assert.Equal(9, second.fingerId);

			PlayerLoop.SetTouches(Touch(7, 200f, TouchPhase.Ended), Touch(9, 500f, TouchPhase.Stationary));
			PlayerLoop.Step();
			Assert.Equal(InputPhase.ENDED, first.inputPhase);
			Assert.Equal(InputPhase.HELD, second.inputPhase);

			PlayerLoop.Step(); // finger 7 lifted; finger 9 is now the only touch
			Assert.Equal(InputPhase.NONE, first.inputPhase);
			Assert.Equal(-1, first.fingerId);
			Assert.Equal(InputPhase.HELD, second.inputPhase);
			// The y of 100 comes from the Touch helper, which places every touch at that height.
			Assert.Equal(new Vector2(500f, 100f), second.position);

			// A touch the system cancels frees its wrapper as a lifted one does.
			PlayerLoop.SetTouches(Touch(9, 500f, TouchPhase.Canceled));
			PlayerLoop.Step();
			Assert.Equal(InputPhase.ENDED, second.inputPhase);
			// Finger 4 takes the first free wrapper, and second is back to no finger and no phase
			// one step after its ended phase.
			PlayerLoop.SetTouches(Touch(4, 300f, TouchPhase.Began));
			PlayerLoop.Step();
			Assert.Equal((4, -1, InputPhase.NONE), (first.fingerId, second.fingerId, second.inputPhase));
		}

		/// <summary>
		/// Every touch is put at y 100 so a test only varies its x.
		/// </summary>
		static Touch Touch(int finger, float x, TouchPhase phase)
		{
			return new Touch { fingerId = finger, position = new Vector2(x, 100f), phase = phase };
		}
	}
}
