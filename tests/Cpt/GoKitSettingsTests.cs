/*
 * Checks SerializedGoKitSettings end to end. Its bytes must read back and write out unchanged, and
 * its easing byte pair must pick the GoKitLiteEasing method of that name. Each easing method must
 * run from 0 to 1, with Punch returning to 0, and the tweens it starts must loop, follow a curve,
 * stop, move a Rigidbody and end on a destroyed target as set. Settings come from
 * TweenVisibleTests.Timing, which writes the bytes a scene would hold. Tests that run tweens first
 * reset PlayerLoop, then advance it by frames or seconds and read the targets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests.Cpt
{
	public class GoKitSettingsTests
	{
		/// <summary>
		/// Forwards to TweenVisibleTests.Timing, so both test classes build settings from the same
		/// byte layout.
		/// </summary>
		static SerializedGoKitSettings Timing(float duration, float delay = 0f, EasingFunction function = EasingFunction.Linear, EasingType type = EasingType.EaseIn, GoKitLite.LoopType loop = GoKitLite.LoopType.None, int loops = 0)
		{
			return TweenVisibleTests.Timing(duration, delay, function, type, loop, loops);
		}

		[Fact]
		public void SettingsRoundTripThroughTheirBytesAndPickTheEasingTheyName()
		{
			SerializedGoKitSettings settings = Timing(1.5f, 0.25f, EasingFunction.Elastic, EasingType.EaseOut, GoKitLite.LoopType.RestartFromBeginning, 3);
			// The reading constructor fills these fields from the bytes, so each must come back
			// exactly as written.
			Assert.Equal((1.5f, 0.25f, GoKitLite.LoopType.RestartFromBeginning, 3), (settings.duration, settings.delay, settings.loopType, settings.loopCount));

			// Easing 2 bytes, duration 4, delay 4, loop type 1, loop count 4 (the class comment says 14).
			var stream = new MemoryStream();
			settings.Serialize(new BinaryWriter(stream));
			byte[] bytes = stream.ToArray();
			Assert.Equal(15, bytes.Length);
			SerializedGoKitSettings copy = new SerializedGoKitSettings(new BinaryReader(new MemoryStream(bytes)));
			var again = new MemoryStream();
			copy.Serialize(new BinaryWriter(again));
			// Writing the read copy again must give the same 15 bytes, which checks the reader and
			// the writer against each other.
			Assert.Equal(bytes, again.ToArray());
			Assert.Equal((EasingFunction.Elastic, EasingType.EaseOut, 1.5f, 0.25f, GoKitLite.LoopType.RestartFromBeginning, 3),
				(copy.easing.easingFunction, copy.easing.easingType, copy.duration, copy.delay, copy.loopType, copy.loopCount));
			// Delegate equality means the same method and target, so reading the bytes picks the
			// same easing method the original holds.
			Assert.Equal(settings.easing.function, copy.easing.function);

			// Every function/type pair picks the method of that name; Linear and Punch ignore the type.
			foreach (EasingFunction function in Enum.GetValues(typeof(EasingFunction)))
			{
				foreach (EasingType type in Enum.GetValues(typeof(EasingType)))
				{
					// The two bytes are the easing function, then the easing type, in the same
					// order Timing writes them.
					MethodInfo method = new SerializedGoKitEasing(new BinaryReader(new MemoryStream(new[] { (byte)function, (byte)type }))).function.Method;
					string expected = function == EasingFunction.Linear ? "Linear.EaseNone" : function == EasingFunction.Punch ? "Linear.Punch" : function + "." + type;
					Assert.Equal(expected, method.DeclaringType.Name + "." + method.Name);
				}
			}
			// A function byte outside the enum, here 200 with type byte 1, resolves to
			// Sinusoidal.EaseOut instead of failing.
			MethodInfo unknown = new SerializedGoKitEasing(new BinaryReader(new MemoryStream(new byte[] { 200, 1 }))).function.Method;
			Assert.Equal("Sinusoidal.EaseOut", unknown.DeclaringType.Name + "." + unknown.Name);
		}

		[Fact]
		public void EasingFunctionsRunFromZeroToOneAndPunchReturnsToZero()
		{
			// Every public static method of every nested class of GoKitLiteEasing is tried.
			// CreateDelegate throws for one whose shape is not (float, float) to float, so a
			// helper of another shape placed there fails this test.
			foreach (Type family in typeof(GoKitLiteEasing).GetNestedTypes())
			{
				foreach (MethodInfo method in family.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					var ease = (Func<float, float, float>)method.CreateDelegate(typeof(Func<float, float, float>));
					// Each method is called as ease(elapsed, duration) for three durations. It
					// must be within 1e-4 of 0 at elapsed 0, and of 1 (or 0 for Punch) when
					// elapsed equals duration.
					float end = method.Name == "Punch" ? 0f : 1f;
					foreach (float d in new[] { 0.3f, 1f, 2.5f })
					{
						Assert.True(Math.Abs(ease(0f, d)) < 1e-4f, family.Name + "." + method.Name + " at 0");
						Assert.True(Math.Abs(ease(d, d) - end) < 1e-4f, family.Name + "." + method.Name + " at d");
					}
				}
			}
			// Punch is nonzero inside the run, so it does not pass the end checks just by staying
			// at 0.
			Assert.NotEqual(0f, GoKitLiteEasing.Linear.Punch(0.1f, 1f));
		}

		[Fact]
		public void LoopsCurvesAndStopsRunAsTheSettingsSay()
		{
			// The asserts take 60 frames a second: 15 frames are 0.25 s, the middle of each 0.5 s
			// tween here.
			PlayerLoop.Reset();
			Transform looped = new GameObject("looped").transform;
			int loopedDone = 0;
			// Each pass takes 1/6 s, or 10 frames, so at frame 15 the second pass is halfway, x =
			// 5, and the callback has not run.
			Timing(1f / 6f, 0f, EasingFunction.Linear, EasingType.EaseIn, GoKitLite.LoopType.RestartFromBeginning, 2).LocalPositionTo(looped, new Vector3(10f, 0f, 0f), () => loopedDone++);

			// A curve replaces the easing: up to 1 at mid-time and back to 0.
			SerializedGoKitSettings curved = Timing(0.5f, 0f, EasingFunction.Bounce);
			curved.useAnimationCurve = true;
			curved.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
			var seen = new List<float>();
			// CustomAction hands each frame's eased value to the callback; seen keeps them so the
			// latest can be read.
			curved.CustomAction(new GameObject("curved").transform, (t, v) => seen.Add(v));

			Transform stopped = new GameObject("stopped").transform;
			int stoppedDone = 0;
			// Linear over 0.5 s from the default scale 1 to 3, so the scale is 2 at frame 15.
			GoKitLite.TweenReference stop = Timing(0.5f).ScaleTo(stopped, new Vector3(3f, 3f, 3f), () => stoppedDone++);

			PlayerLoop.RunFrames(15);
			Assert.Equal(5f, looped.localPosition.x, 2);
			Assert.Equal(1f, seen[seen.Count - 1], 2);
			Assert.Equal(2f, stopped.localScale.x, 2);
			// stop(false) leaves the scale at 2 and, as the later asserts show, never calls the
			// completion callback.
			stop.stop(false);
			Assert.False(stop.active);

			PlayerLoop.RunFrames(30);
			// At frame 45, 0.75 s, the looped tween has finished both passes and called back only
			// once.
			Assert.Equal(10f, looped.localPosition.x, 3);
			Assert.Equal(1, loopedDone);
			Assert.Equal(0f, seen[seen.Count - 1], 3);
			Assert.Equal(2f, stopped.localScale.x, 2);
			Assert.Equal(0, stoppedDone);

			// stop(true) jumps to the end and reports completion.
			stop = Timing(0.5f).ScaleTo(stopped, Vector3.one, () => stoppedDone++);
			// One frame starts the tween, so stop(true) has an active tween to end.
			PlayerLoop.Step();
			Assert.True(stop.active);
			stop.stop(true);
			Assert.Equal((1f, 1), (stopped.localScale.x, stoppedDone));
		}

		[Fact]
		public void PhysicsTweensMoveTheBodyAndDestroyedTargetsEndQuietly()
		{
			PlayerLoop.Reset();
			var errors = new List<string>();
			// Anything but a plain log, warnings and errors alike, makes the final Empty check
			// fail.
			Action<string, string> log = (kind, text) => { if (kind != "Log") errors.Add(text); };
			PlayerLoop.logged += log;
			try
			{
				Rigidbody body = new GameObject("platform").AddComponent<Rigidbody>();
				body.position = new Vector3(1f, 0f, 0f);
				body.rotation = Quaternion.Euler(0f, 0f, 30f);
				int done = 0;
				// Cubic EaseInOut moves y from 0 to 5 in 0.4 s; after 6 frames, 0.1 s, y must lie
				// strictly between the ends.
				Timing(0.4f, 0f, EasingFunction.Cubic, EasingType.EaseInOut).PhysicsPositionTo(body, new Vector3(1f, 5f, 0f), () => done++);
				// Rotation targets are relative: 30 + 90.
				Timing(0.4f).PhysicsRotationTo(body, new Vector3(0f, 0f, 90f), () => done++);

				var doomed = new GameObject("doomed");
				int calls = 0, doomedDone = 0;
				GoKitLite.TweenReference doomedTween = Timing(1f).CustomAction(doomed.transform, (t, v) => calls++, () => doomedDone++);

				PlayerLoop.RunFrames(6);
				Assert.InRange(body.position.y, 0.01f, 4.99f);
				// Destroying the target mid-tween must end its tween with no completion callback
				// and nothing logged.
				UnityEngine.Object.Destroy(doomed);
				// Another 0.5 s takes both body tweens past their 0.4 s end.
				PlayerLoop.RunSeconds(0.5f);

				Assert.Equal(5f, body.position.y, 3);
				Assert.Equal(120f, body.rotation.eulerAngles.z, 2);
				Assert.Equal(2, done);
				// About 6 frames ran before the destroy; the range allows one frame either way.
				Assert.InRange(calls, 5, 7);
				Assert.Equal(0, doomedDone);
				Assert.False(doomedTween.active);
				Assert.Empty(errors);
			}
			finally
			{
				PlayerLoop.logged -= log;
			}
		}
	}
}
