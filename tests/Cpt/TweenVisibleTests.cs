/*
 * Checks TweenVisible with every kind of item it drives: transform, rect transform, graphic and
 * material settings, each inline or from a ScriptableObject file. It also covers the
 * ignoreTimescale option, TweenStart, and the staggered order of TweenVisibleContainer. Build
 * assembles one GameObject as a scene would and returns a probe plus the hidden and shown values,
 * so one theory covers all eight kinds. Each test resets PlayerLoop and runs frames, then calls
 * Show or Hide and samples at frame counts worked out from 0.5 s or 0.2 s tweens at 60 frames a
 * second.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Cpt
{
	public class TweenVisibleTests
	{
		// Tween timing as SerializedGoKitSettings stores it: easing bytes, duration, delay, loop byte, loop count.
		internal static SerializedGoKitSettings Timing(float duration, float delay = 0f, EasingFunction function = EasingFunction.Linear, EasingType type = EasingType.EaseIn, GoKitLite.LoopType loop = GoKitLite.LoopType.None, int loops = 0)
		{
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			// Each enum goes in as a single byte, the width SerializedGoKitSettings reads for it.
			writer.Write((byte)function);
			writer.Write((byte)type);
			writer.Write(duration);
			writer.Write(delay);
			writer.Write((byte)loop);
			writer.Write(loops);
			// Rewinds to the first byte; otherwise the reader would start at the end and hit end
			// of stream.
			stream.Position = 0;
			return new SerializedGoKitSettings(new BinaryReader(stream));
		}

		static GoKitLiteRectSettings Rect(Vector2 anchoredPosition, Vector2 sizeDelta)
		{
			// GoKitLiteRectSettings has no empty constructor; a scene's serialized copy is built the same way.
			var s = (GoKitLiteRectSettings)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(GoKitLiteRectSettings));
			// GetUninitializedObject runs no constructor or field initializer, so every field here
			// must be set by hand. Only anchoredPosition and sizeDelta get true as the second
			// argument; the other five get zero with false.
			s.anchoredPosition = new GoKitLiteRectValue(anchoredPosition, true);
			s.sizeDelta = new GoKitLiteRectValue(sizeDelta, true);
			s.anchorMax = s.anchorMin = s.offsetMax = s.offsetMin = s.pivot = new GoKitLiteRectValue(Vector2.zero, false);
			return s;
		}

		static float Angle(float a)
		{
			// Maps an angle into -180..180 because localEulerAngles reads 0..360. A rotation of
			// -0.01 reads 359.99, and (359.99 + 540) % 360 - 180 gives -0.01 back; 90 stays 90.
			return (a + 540f) % 360f - 180f;
		}

		static TweenVisibleTransformSettings TransformSettings(TransformTweenType type, Vector3 shown, Vector3 hidden)
		{
			// Both directions take 0.5 s, linear with no delay, which is 30 frames.
			return new TweenVisibleTransformSettings { type = type, shownValue = shown, hiddenValue = hidden, showSettings = Timing(0.5f), hideSettings = Timing(0.5f) };
		}

		// Builds one GameObject with the item of the given kind and a TweenVisible, as a scene would
		// (item fields set before TweenVisible's Awake gathers the items). probe reads the tweened value.
		static TweenVisible Build(string kind, out Func<float> probe, out float hidden, out float shown)
		{
			var go = new GameObject(kind);
			// These defaults of hidden 0 and shown 1 stay for the graphic and both material kinds,
			// whose probes read an alpha or a _Fade value.
			hidden = 0f;
			shown = 1f;
			switch (kind)
			{
				case "transform":
					go.AddComponent<TweenVisibleTransform>().settings = TransformSettings(TransformTweenType.POSITION, Vector3.zero, new Vector3(0f, -100f, 0f));
					probe = () => go.transform.localPosition.y;
					hidden = -100f;
					shown = 0f;
					break;
				case "transformFile":
					var transformFile = ScriptableObject.CreateInstance<TweenVisibleTransformFile>();
					transformFile.settings = TransformSettings(TransformTweenType.ROTATION, Vector3.zero, new Vector3(0f, 0f, 90f));
					go.AddComponent<TweenVisibleTransformFromFile>().settingsFile = transformFile;
					probe = () => Angle(go.transform.localEulerAngles.z);
					hidden = 90f;
					shown = 0f;
					break;
				case "rect":
				case "rectFile":
					RectTransform rt = go.AddComponent<RectTransform>();
					var rectSettings = new TweenVisibleRectTransformSettings { shownSettings = Rect(Vector2.zero, new Vector2(100f, 100f)), hiddenSettings = Rect(new Vector2(0f, -200f), new Vector2(100f, 20f)), showSettings = Timing(0.5f), hideSettings = Timing(0.5f) };
					if (kind == "rect")
					{
						go.AddComponent<TweenVisibleRectTransform>().settings = rectSettings;
						probe = () => rt.anchoredPosition.y;
						hidden = -200f;
						shown = 0f;
					}
					else
					{
						var rectFile = ScriptableObject.CreateInstance<TweenVisibleRectTransformFile>();
						rectFile.settings = rectSettings;
						go.AddComponent<TweenVisibleRectTransformFromFile>().settingsFile = rectFile;
						// The file kind probes sizeDelta.y, 20 to 100, while the inline kind
						// probes anchoredPosition.y, so together they check both fields Rect sets.
						probe = () => rt.sizeDelta.y;
						hidden = 20f;
						shown = 100f;
					}
					break;
				case "graphic":
				case "graphicFile":
					Image image = go.AddComponent<Image>();
					var graphicSettings = new TweenVisibleGraphicSettings { shownColor = Color.white, hiddenColor = new Color(1f, 1f, 1f, 0f), showSettings = Timing(0.5f), hideSettings = Timing(0.5f) };
					if (kind == "graphic")
						go.AddComponent<TweenVisibleGraphic>().settings = graphicSettings;
					else
					{
						var graphicFile = ScriptableObject.CreateInstance<TweenVisibleGraphicFile>();
						graphicFile.settings = graphicSettings;
						go.AddComponent<TweenVisibleGraphicFromFile>().settingsFile = graphicFile;
					}
					probe = () => image.color.a;
					break;
				default: // "material", "materialFile"
					MeshRenderer renderer = go.AddComponent<MeshRenderer>();
					// The material has no shader; the tween sets named properties on
					// sharedMaterial, and the probe reads them back.
					renderer.sharedMaterial = new Material((Shader)null);
					var materialSettings = new TweenVisibleMaterialSettings { showSettings = Timing(0.5f), hideSettings = Timing(0.5f) };
					if (kind == "material")
					{
						materialSettings.type = MaterialTweenType.FLOAT;
						materialSettings.valueName = "_Fade";
						materialSettings.shownFloat = 1f;
						var item = go.AddComponent<TweenVisibleMaterial>();
						item.settings = materialSettings;
						item.renderers = new Renderer[] { renderer };
						probe = () => renderer.sharedMaterial.GetFloat("_Fade");
					}
					else
					{
						materialSettings.type = MaterialTweenType.COLOR;
						materialSettings.valueName = "_Color";
						materialSettings.shownColor = Color.red;
						materialSettings.hiddenColor = new Color(1f, 0f, 0f, 0f);
						var materialFile = ScriptableObject.CreateInstance<TweenVisibleMaterialFile>();
						materialFile.settings = materialSettings;
						var item = go.AddComponent<TweenVisibleMaterialFromFile>();
						item.settingsFile = materialFile;
						item.renderers = new Renderer[] { renderer };
						// Only the alpha differs between the two colours, so the alpha alone
						// tracks the tween's progress.
						probe = () => renderer.sharedMaterial.GetColor("_Color").a;
					}
					break;
			}
			return go.AddComponent<TweenVisible>();
		}

		[Theory]
		[InlineData("transform")]
		[InlineData("transformFile")]
		[InlineData("rect")]
		[InlineData("rectFile")]
		[InlineData("graphic")]
		[InlineData("graphicFile")]
		[InlineData("material")]
		[InlineData("materialFile")]
		public void EachKindShowsAndHidesOverItsDurationAndCallsBack(string kind)
		{
			PlayerLoop.Reset();
			TweenVisible visible = Build(kind, out Func<float> probe, out float hidden, out float shown);
			// For the transform kind, hidden -100 and shown 0 give a half of -50 and a tolerance
			// of 5.
			float half = (hidden + shown) / 2f, tolerance = Math.Abs(shown - hidden) * 0.05f;

			// Start snaps to hidden and deactivates the object a frame later.
			PlayerLoop.RunFrames(2);
			Assert.Equal(hidden, probe(), 3);
			Assert.False(visible.gameObject.activeSelf);

			int calls = 0;
			visible.Show(() => calls++);
			Assert.True(visible.gameObject.activeSelf);
			// 15 frames are 0.25 s, half of the linear show, so the value is near half and the
			// callback has not run.
			PlayerLoop.RunFrames(15);
			Assert.InRange(probe(), half - tolerance, half + tolerance);
			Assert.Equal(0, calls);
			// 32 frames in all, 0.533 s, is past the 30-frame end, so the value sits at shown and
			// the callback has run once.
			PlayerLoop.RunFrames(17);
			Assert.Equal(shown, probe(), 3);
			Assert.Equal(1, calls);

			visible.Hide(() => calls++);
			PlayerLoop.RunFrames(15);
			Assert.InRange(probe(), half - tolerance, half + tolerance);
			// The object stays active through the hide and is deactivated only once it ends.
			Assert.True(visible.gameObject.activeSelf);
			PlayerLoop.RunFrames(17);
			Assert.Equal(hidden, probe(), 3);
			Assert.Equal(2, calls);
			Assert.False(visible.gameObject.activeSelf);
		}

		[Fact]
		public void TweenVisibleWithIgnoreTimescaleRunsWhileTimeIsStopped()
		{
			PlayerLoop.Reset();
			TweenVisible visible = Build("graphic", out Func<float> probe, out float hidden, out float shown);
			PlayerLoop.RunFrames(2);
			// With time stopped, a normal Show makes no progress in 40 frames.
			Time.timeScale = 0f;

			visible.Show();
			PlayerLoop.RunFrames(40);
			Assert.Equal(hidden, probe(), 3);

			visible.visible = false;
			// ignoreTimescale lets the same Show finish within 40 frames, past its 30-frame
			// length, while timeScale is still 0.
			visible.ignoreTimescale = true;
			visible.Show();
			PlayerLoop.RunFrames(40);
			Assert.Equal(shown, probe(), 3);
		}

		[Fact]
		public void TweenStartTweensPositionRotationAndScaleToItsTarget()
		{
			PlayerLoop.Reset();
			// Every TweenStart here uses a 0.5 s Quadratic EaseOut tween after a 0.1 s delay, so
			// it ends at 0.6 s.
			TweenStart Start(TransformTweenType type, Vector3 value)
			{
				var start = new GameObject(type.ToString()).AddComponent<TweenStart>();
				start.type = type;
				start.transformValue = value;
				start.tweenSettings = Timing(0.5f, 0.1f, EasingFunction.Quadratic, EasingType.EaseOut);
				return start;
			}
			Transform position = Start(TransformTweenType.POSITION, new Vector3(1f, 2f, 3f)).transform;
			Transform rotation = Start(TransformTweenType.ROTATION, new Vector3(0f, 0f, 90f)).transform;
			// This is set before any frame runs, so the rotation tween starts from 10 degrees.
			rotation.localEulerAngles = new Vector3(0f, 0f, 10f);
			Transform scale = Start(TransformTweenType.SCALE, new Vector3(2f, 2f, 2f)).transform;

			// Nothing moves during the 0.1 s delay.
			PlayerLoop.RunFrames(5);
			Assert.Equal(Vector3.zero, position.localPosition);
			PlayerLoop.RunFrames(20);
			// At 25 frames, 0.417 s, the tween is 0.317 s in: t = 0.633, and EaseOut gives 1 -
			// 0.367 * 0.367 ≈ 0.866, so y ≈ 1.73.
			Assert.InRange(position.localPosition.y, 0.5f, 1.99f);
			// 40 frames, 0.667 s, is past the 0.6 s end of delay plus duration.
			PlayerLoop.RunFrames(15);

			Assert.Equal(2f, position.localPosition.y, 3);
			Assert.Equal(3f, position.localPosition.z, 3);
			// Rotation is relative to where the object started.
			Assert.Equal(100f, rotation.localEulerAngles.z, 2);
			Assert.Equal(2f, scale.localScale.x, 3);
		}

		[Fact]
		public void ContainerShowsItsItemsWithTheirDelaysAndHidesInReverse()
		{
			PlayerLoop.Reset();
			var items = new Transform[3];
			var container = new GameObject("container").AddComponent<TweenVisibleContainer>();
			container.tweens = new DelayedTween[3];
			for (int i = 0; i < 3; i++)
			{
				var go = new GameObject("item" + i);
				var item = go.AddComponent<TweenVisibleTransform>();
				item.settings = TransformSettings(TransformTweenType.SCALE, Vector3.one, Vector3.zero);
				item.settings.showSettings = Timing(0.2f);
				item.settings.hideSettings = Timing(0.2f);
				items[i] = go.transform;
				// The 0.25 s gap is longer than each 0.2 s tween, so no two items move at once and
				// each check below falls between them.
				container.tweens[i] = new DelayedTween { tween = go.AddComponent<TweenVisible>(), nextTweenDelay = 0.25f };
			}
			// Two frames let each item's Start snap it to its hidden scale of 0.
			PlayerLoop.RunFrames(2);

			int calls = 0;
			container.Show(() => calls++);
			// Item i starts at i * 0.25 s and takes 0.2 s.
			PlayerLoop.RunFrames(14);
			// 14 frames, 0.233 s: item 0 ended at 0.2 s, and item 1 does not start until 0.25 s.
			Assert.Equal(new[] { 1f, 0f, 0f }, Array.ConvertAll(items, t => (float)Math.Round(t.localScale.x, 3)));
			PlayerLoop.RunFrames(15);
			// 29 frames, 0.483 s: item 1 ran from 0.25 to 0.45 s, and item 2 waits until 0.5 s.
			Assert.Equal(new[] { 1f, 1f, 0f }, Array.ConvertAll(items, t => (float)Math.Round(t.localScale.x, 3)));
			Assert.Equal(0, calls);
			PlayerLoop.RunFrames(15);
			// 44 frames, 0.733 s: item 2 ended at 0.7 s, and the callback ran once, after the last
			// item.
			Assert.Equal(new[] { 1f, 1f, 1f }, Array.ConvertAll(items, t => (float)Math.Round(t.localScale.x, 3)));
			Assert.Equal(1, calls);

			// Hiding runs last to first: the last item waits its own gap, the first waits all three.
			container.Hide(() => calls++);
			PlayerLoop.RunFrames(28);
			// Item 2 hides from 0.25 to 0.45 s, ending at frame 27, so at frame 28 only it is
			// down.
			Assert.Equal(new[] { 1f, 1f, 0f }, Array.ConvertAll(items, t => (float)Math.Round(t.localScale.x, 3)));
			PlayerLoop.RunFrames(15);
			// Item 1 hides from 0.5 to 0.7 s, so it is done by frame 43.
			Assert.Equal(new[] { 1f, 0f, 0f }, Array.ConvertAll(items, t => (float)Math.Round(t.localScale.x, 3)));
			PlayerLoop.RunFrames(15);
			// Item 0 starts at 0.75 s and ends at 0.95 s, frame 57, and only then does the
			// callback bring the count to 2.
			Assert.Equal(new[] { 0f, 0f, 0f }, Array.ConvertAll(items, t => (float)Math.Round(t.localScale.x, 3)));
			Assert.Equal(2, calls);
		}
	}
}
