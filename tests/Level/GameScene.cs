using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Level
{
	/// <summary>
	/// The "game" scene as the engine loads it: the main camera (with its InputCamera), the in-level
	/// HUD with the parts its fields point at, and the LevelManager that starts the level chosen in
	/// LevelConfig. Also a finger to play it with, in world positions.
	/// </summary>
	public static class GameScene
	{
		public static LevelManager manager { get; private set; }
		public static _TEMP_Hud hud { get; private set; }
		public static Camera camera { get; private set; }

		/// <summary>
		/// Starts the services as the boot scene does, builds the scene for the level id and runs the
		/// frame in which the level loads.
		/// </summary>
		public static LevelManager Open(int levelId)
		{
			StartUp.Services();
			LevelConfig.levelId = levelId;
			return Load();
		}

		/// <summary>
		/// Builds the scene for LevelConfig.levelId, as loading "game" does, and runs its first frame.
		/// </summary>
		public static LevelManager Load()
		{
			GameObject cam = new GameObject("Main Camera");
			cam.SetActive(false);
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
			camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			InputCamera input = cam.AddComponent<InputCamera>();
			input.catchAllInputs = true;
			input.allowedInputs = 2;
			cam.SetActive(true);

			hud = Hud();
			manager = new GameObject("LevelManager").AddComponent<LevelManager>();
			PlayerLoop.Step();
			return manager;
		}

		/// <summary>
		/// Runs the level intro (the goal summary shows, waits and hides) until the HUD is up.
		/// </summary>
		public static void Introduce()
		{
			PlayerLoop.RunSeconds(3f);
		}

		/// <summary>
		/// Puts a finger down at a world point, moves it to each further point one frame apiece,
		/// holds it there for the given seconds and lifts it.
		/// </summary>
		public static void Drag(float holdSeconds, params Vector3[] points)
		{
			Touch(points[0], TouchPhase.Began);
			PlayerLoop.Step();
			for (int i = 1; i < points.Length; i++)
			{
				Touch(points[i], TouchPhase.Moved);
				PlayerLoop.Step();
			}
			PlayerLoop.RunSeconds(holdSeconds);
			Touch(points[points.Length - 1], TouchPhase.Ended);
			PlayerLoop.Step();
		}

		public static void Touch(Vector3 world, TouchPhase phase)
		{
			Vector3 p = camera.WorldToScreenPoint(world);
			PlayerLoop.SetTouches(new Touch { fingerId = 0, position = new Vector2(p.x, p.y), phase = phase });
		}

		// The HUD with its bars, counters, goal summary and buttons, woken together as a scene is.
		static _TEMP_Hud Hud()
		{
			GameObject root = new GameObject("HUD");
			root.SetActive(false);
			root.AddComponent<Canvas>();
			GameObject prefabs = Child(root, "prefabs");
			prefabs.SetActive(false);

			_TEMP_Hud h = root.AddComponent<_TEMP_Hud>();
			h.topBar = Child(root, "topBar").AddComponent<TweenVisible>();
			h.topBarGroup = h.topBar.gameObject.AddComponent<CanvasGroup>();
			h.bottomBar = Child(root, "bottomBar").AddComponent<TweenVisible>();
			h.bottomBarGroup = h.bottomBar.gameObject.AddComponent<CanvasGroup>();

			h.shotCounter = Child(h.bottomBar.gameObject, "shotCounter").AddComponent<UIShotCounter>();
			h.shotCounter.bulletPrefab = Child(prefabs, "shot").transform;
			h.shotCounter.spacing = 30f;

			h.menuButton = Child(h.topBar.gameObject, "menuButton").AddComponent<Button>();
			h.menuButtonTween = h.menuButton.gameObject.AddComponent<TweenVisible>();
			h.menuButtonTween.defaultShown = true;
			h.restartButton = Child(h.topBar.gameObject, "restartButton").AddComponent<Button>();
			h.rewindButton = Child(h.bottomBar.gameObject, "rewindButton").AddComponent<Button>();
			h.rewindButtonHighlight = h.rewindButton.gameObject.AddComponent<UIButtonHighlight>();
			h.rewindButtonHighlight.image = h.rewindButton.gameObject.AddComponent<Image>();
			h.rewindButtonHighlight.sheenAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			h.rewindButtonHighlight.pulseAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);

			h.stars = Child(h.topBar.gameObject, "stars").AddComponent<UIStarDisplay>();
			h.stars.defaultShown = true;
			h.stars.imageBar = Child(h.stars.gameObject, "bar").AddComponent<Image>();
			h.stars.star_0 = Star(h.stars.gameObject);
			h.stars.star_1 = Star(h.stars.gameObject);
			h.stars.star_2 = Star(h.stars.gameObject);

			h.goals = Child(h.topBar.gameObject, "goals").AddComponent<UIGoalDisplay>();
			h.goals.defaultShown = true;
			h.goals.spacing = 120f;
			h.goals.goalImages = new UIGoalImage[3];
			for (int i = 0; i < h.goals.goalImages.Length; i++)
			{
				GameObject g = Child(h.goals.gameObject, "goal" + i);
				g.transform.position = new Vector3(800f, 1000f, 0f);
				UIGoalImage image = g.AddComponent<UIGoalImage>();
				image.defaultShown = true;
				image.goalText = Child(g, "text").AddComponent<Text>();
				image.image = Child(g, "image").AddComponent<Image>();
				image.colorBar = Child(g, "colorBar").AddComponent<Image>();
				image.checkMark = Child(g, "checkMark").AddComponent<Image>();
				image.fadeGroup = g.AddComponent<CanvasGroup>();
				h.goals.goalImages[i] = image;
			}

			h.points = Child(root, "points").AddComponent<UIPointManager>();
			GameObject label = Child(prefabs, "pointDisplay");
			h.points.pointDisplayPrefab = label.AddComponent<UIPointDisplay>();
			h.points.pointDisplayPrefab.text = label.AddComponent<Text>();

			// The intro panel grows in and shrinks away over a quarter second each way.
			h.goalSummary = Child(root, "goalSummary").AddComponent<UIGoalSummary>();
			GameObject panel = Child(h.goalSummary.gameObject, "panel");
			TweenVisibleTransform grow = panel.AddComponent<TweenVisibleTransform>();
			grow.settings = new TweenVisibleTransformSettings();
			grow.settings.type = TransformTweenType.SCALE;
			grow.settings.shownValue = Vector3.one;
			grow.settings.showSettings = Timing(0.25f);
			grow.settings.hideSettings = Timing(0.25f);
			h.goalSummary.tweens = new DelayedTween[] { new DelayedTween { tween = panel.AddComponent<TweenVisible>() } };
			h.goalSummary.goalImages = new UIZombieGoal[3];
			for (int i = 0; i < h.goalSummary.goalImages.Length; i++)
			{
				UIZombieGoal g = Child(panel, "goal" + i).AddComponent<UIZombieGoal>();
				g.goalText = Child(g.gameObject, "text").AddComponent<Text>();
				g.image = Child(g.gameObject, "image").AddComponent<Image>();
				h.goalSummary.goalImages[i] = g;
			}
			h.goalSummary.playerImage = Child(panel, "player").AddComponent<Image>();
			h.goalSummary.playerName = Child(panel, "playerName").AddComponent<Text>();
			h.goalSummary.levelInstructions = Child(panel, "instructions").AddComponent<Text>();
			h.goalSummary.sounds = ScriptableObject.CreateInstance<SoundCollection>();
			h.goalSummary.sounds.soundEffects = new SoundEffect[0];

			root.SetActive(true);
			return h;
		}

		static UIStar Star(GameObject parent)
		{
			UIStar star = Child(parent, "star").AddComponent<UIStar>();
			star.inactiveIcon = Child(star.gameObject, "inactive");
			star.activeIcon = Child(star.gameObject, "active");
			star.unlockEffect = Child(star.gameObject, "effect").transform;
			return star;
		}

		// Tween timing as the scene stores it: linear easing, duration, no delay, no loop unless given.
		public static SerializedGoKitSettings Timing(float duration, GoKitLite.LoopType loop = GoKitLite.LoopType.None, int loops = 0)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(new byte[] { (byte)EasingFunction.Linear, (byte)EasingType.EaseIn });
			writer.Write(duration);
			writer.Write(0f);
			writer.Write((byte)loop);
			writer.Write(loops);
			stream.Position = 0;
			return new SerializedGoKitSettings(new BinaryReader(stream));
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}
	}
}
