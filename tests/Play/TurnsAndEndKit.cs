using System.Linq;
using System.Reflection;
using Tests.Level;
using Tests.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Play
{
	// A test that fails on any exception or error the game logs, and keeps the ad bridge's calls.
	public abstract class PlayTest : GameTest
	{
		public override void Dispose()
		{
			base.Dispose();
			Assert.Empty(faults);
		}
	}

	// The game scene of Tests.Level.GameScene with the rest of what the scene's HUD points at (the
	// end, continue, rewind, quit and tutorial popups, the last stand and rampage banners) and the
	// persistent UI the boot scene leaves behind; plus the shots a player takes in the shipped levels.
	static class PlayKit
	{
		public static LevelManager manager { get { return GameScene.manager; } }
		public static _TEMP_Hud hud { get { return GameScene.hud; } }

		// Along the floor, through every zombie standing in front of the hero.
		public static readonly Vector3 AlongTheFloor = new Vector3(0f, -15f, 0f);

		// Almost straight up: the bullet bounces between ceiling and floor close to the hero.
		public static Vector3 Upwards()
		{
			return new Vector3(manager.character.transform.position.x - 0.5f, 10f, 0f);
		}

		// Opens the level and runs its intro, until the first shot can be taken.
		public static LevelManager Open(int levelId)
		{
			LevelManager m = GameScene.Open(levelId);
			Persistent();
			Popups(GameScene.hud);
			GameScene.Introduce();
			return m;
		}

		// Aims at a world point, holds a second and releases.
		public static void Fire(Vector3 at)
		{
			GameScene.Drag(1f, at);
		}

		// Fires and waits until the next turn can begin (or the level has ended).
		public static void Shoot(Vector3 at)
		{
			Fire(at);
			PlayerLoop.RunSeconds(8f);
		}

		// Runs frames until the condition holds, for at most the given seconds of game time.
		public static bool RunUntil(System.Func<bool> condition, float maxSeconds = 10f)
		{
			for (int i = 0; i < maxSeconds * 60f && !condition(); i++)
				PlayerLoop.Step();
			return condition();
		}

		// The grid columns of the zombies standing, in order.
		public static int[] Columns()
		{
			return Object.FindObjectsOfType<Zombie>().Select(z => z.point.x).OrderBy(x => x).ToArray();
		}

		public static int ShotsShown()
		{
			return hud.shotCounter.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
		}

		static void Persistent()
		{
			UIPersistentElements p = MenuScene.Persistent();
			// The loading screen also covers a quit made while the quit prompt paused the game.
			p.loadingScreen.ignoreTimescale = true;
			p.lootCrateButton = Child(p.gameObject, "LootCrateButton").AddComponent<UILootCrateButton>();
		}

		static void Popups(_TEMP_Hud h)
		{
			// Built inactive and woken together, as a scene's objects are.
			GameObject root = Child(h.gameObject, "popups");
			root.SetActive(false);
			h.backgroundDim = Child(root, "backgroundDim").AddComponent<TweenVisible>();
			h.finishGameBackgroundDim = Child(root, "finishGameBackgroundDim").AddComponent<TweenVisible>();
			h.quitLevel = Child(root, "quitLevel").AddComponent<UIQuitLevel>();

			UILevelWin win = Child(root, "levelWin").AddComponent<UILevelWin>();
			GameObject w = win.gameObject;
			win.manholeAnimation = Child(w, "manhole").AddComponent<Animation>();
			Clips(win.manholeAnimation, "Victory_Manhole_Drop", "Victory_Manhole_Punch");
			win.starAnimation0 = Child(w, "star0").AddComponent<Animation>();
			win.starAnimation1 = Child(w, "star1").AddComponent<Animation>();
			win.starAnimation2 = Child(w, "star2").AddComponent<Animation>();
			win.title = Child(w, "title").AddComponent<TweenVisible>();
			win.score = Child(w, "score").AddComponent<TweenVisible>();
			win.nextButton = Child(w, "next").AddComponent<TweenVisible>();
			win.scoreText = Child(w, "scoreText").AddComponent<Text>();
			win.cameraParent = Child(w, "camera");
			GameObject scores = Child(w, "scores");
			scores.SetActive(false);
			win.scoreList = scores.AddComponent<UIScoreList>();
			win.inviteButton = Child(w, "invite");
			win.loginButton = Child(w, "login");
			win.manholeSlam = Child(w, "slam").AddComponent<ParticleSystem>();
			win.starPunch0 = Child(w, "punch0").AddComponent<ParticleSystem>();
			win.starPunch1 = Child(w, "punch1").AddComponent<ParticleSystem>();
			win.starPunch2 = Child(w, "punch2").AddComponent<ParticleSystem>();
			h.levelWin = win;

			UILevelLose lose = Child(root, "levelLose").AddComponent<UILevelLose>();
			lose.goalImages = new UIZombieGoalCompletion[3];
			for (int i = 0; i < lose.goalImages.Length; i++)
			{
				UIZombieGoalCompletion g = Child(lose.gameObject, "goal" + i).AddComponent<UIZombieGoalCompletion>();
				g.goalText = Child(g.gameObject, "text").AddComponent<Text>();
				g.image = Child(g.gameObject, "image").AddComponent<Image>();
				g.completeIcon = Child(g.gameObject, "complete");
				lose.goalImages[i] = g;
			}
			lose.characterImage = Child(lose.gameObject, "character").AddComponent<Image>();
			lose.characterImageTween = lose.characterImage.gameObject.AddComponent<TweenVisible>();
			h.levelLose = lose;

			UIContinueScreen cont = Child(root, "continueScreen").AddComponent<UIContinueScreen>();
			cont.closeButton = Child(cont.gameObject, "close").AddComponent<Button>();
			cont.cost = Child(cont.gameObject, "cost").AddComponent<Text>();
			cont.icon = Child(cont.gameObject, "icon");
			h.continueScreen = cont;

			UIRewind rewind = Child(root, "rewindScreen").AddComponent<UIRewind>();
			rewind.closeButton = Child(rewind.gameObject, "close").AddComponent<Button>();
			rewind.cost = Child(rewind.gameObject, "cost").AddComponent<Text>();
			rewind.icon = Child(rewind.gameObject, "icon");
			h.rewindScreen = rewind;

			h.tutorialText = Child(root, "tutorialText").AddComponent<UITutorialText>();
			h.tutorialText.instructionsText = Child(h.tutorialText.gameObject, "text").AddComponent<Text>();
			h.tutorialText.tweens = new[] { new DelayedTween { tween = MenuScene.Tweened<TweenVisible>(Child(h.tutorialText.gameObject, "panel"), false) } };

			UILastStand last = Child(root, "lastStand").AddComponent<UILastStand>();
			last.lastText = Child(last.gameObject, "last").AddComponent<RectTransform>();
			last.standText = Child(last.gameObject, "stand").AddComponent<RectTransform>();
			last.lastStartSettings = last.standStartSettings = Rect(new Vector2(-800f, 0f));
			last.lastEndSettings = last.standEndSettings = Rect(new Vector2(800f, 0f));
			last.lastEnterSettings = last.lastExitSettings = last.standEnterSettings = last.standExitSettings = Tests.Cpt.TweenVisibleTests.Timing(0.25f);
			last.framing = MenuScene.Tweened<TweenVisible>(Child(last.gameObject, "framing"), false);
			last.description = MenuScene.Tweened<TweenVisible>(Child(last.gameObject, "description"), false);
			h.lastStand = last;

			UIRampage rampage = Child(root, "rampage").AddComponent<UIRampage>();
			rampage.animatorParent = Child(rampage.gameObject, "animator");
			rampage.rampageAnimator = rampage.animatorParent.AddComponent<Animator>();
			rampage.duration = 2f;
			rampage.description = MenuScene.Tweened<TweenVisible>(Child(rampage.gameObject, "description"), false);
			rampage.background = MenuScene.Tweened<TweenVisible>(Child(rampage.gameObject, "background"), false);
			h.rampage = rampage;
			root.SetActive(true);
		}

		static GoKitLiteRectSettings Rect(Vector2 anchoredPosition)
		{
			// No empty constructor; a scene's serialized copy is built the same way.
			var s = (GoKitLiteRectSettings)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(GoKitLiteRectSettings));
			s.anchoredPosition = new GoKitLiteRectValue(anchoredPosition, true);
			s.sizeDelta = s.anchorMax = s.anchorMin = s.offsetMax = s.offsetMin = s.pivot = new GoKitLiteRectValue(Vector2.zero, false);
			return s;
		}

		// The clips an animation component holds in a scene (its serialized list).
		static void Clips(Animation animation, params string[] names)
		{
			AnimationClip[] clips = names.Select(n => new AnimationClip { name = n }).ToArray();
			typeof(Animation).GetField("m_Animations", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(animation, clips);
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}
	}
}
