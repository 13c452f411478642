using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Tests.Menu;

namespace Tests.Rest
{
	public class DebugHelperTests : RestTest
	{
		public DebugHelperTests()
		{
			LevelConfig.levelId = -1;
			LevelConfig.reload = false;
			StartUp.Services();
		}

		[Fact]
		public void TheChallengePickerPlaysTheSingleLevelAtTheIndexAndIgnoresAnythingElse()
		{
			MenuScene.Persistent();
			_TEMP_UITestChallenges picker = Tweened<_TEMP_UITestChallenges>(new GameObject("TestChallenges"), false);
			picker.numberInput = Add<InputField>(picker, "Number");
			PlayerPrefs.SetInt("TEMP_TESTCHALLENGENUMBER", 2);
			PlayerLoop.Step();

			// It opens on the last choice.
			picker.Show();
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal("2", picker.numberInput.text);

			// Not a number, or no single level at that index: nothing happens.
			foreach (string text in new[] { "", "two", "4", "-1", "1.5" })
			{
				picker.numberInput.text = text;
				picker.PlaySelectedLevel();
				PlayerLoop.RunSeconds(0.3f);
				Assert.Equal(-1, LevelConfig.levelId);
				Assert.False(UIPersistentElements.instance.loadingScreen.visible);
			}
			Assert.Equal(2, PlayerPrefs.GetInt("TEMP_TESTCHALLENGENUMBER", 0));

			// Index 3 is the fourth single level: the loading screen covers the menu, then the game loads.
			string loaded = null;
			System.Action<string> onLoaded = n => loaded = n;
			PlayerLoop.sceneLoaded += onLoaded;
			try
			{
				picker.numberInput.text = "3";
				picker.PlaySelectedLevel();
				Assert.Equal(104, LevelConfig.levelId);
				Assert.True(UIPersistentElements.instance.loadingScreen.visible);
				Assert.Null(loaded);
				PlayerLoop.RunSeconds(0.3f);
			}
			finally
			{
				PlayerLoop.sceneLoaded -= onLoaded;
			}
			Assert.Equal("game", loaded);
			Assert.Equal(3, PlayerPrefs.GetInt("TEMP_TESTCHALLENGENUMBER", 0));
			NoFaults();
		}

		[Fact]
		public void TheDebugHelpersRunAsTheirCodeSays()
		{
			// The energy refill button takes itself away as it wakes, so it can never be tapped.
			_TEMP_Progress.energy.Use();
			_TEMP_Energy_Refill refill = new GameObject("Refill").AddComponent<_TEMP_Energy_Refill>();
			PlayerLoop.Step();
			Assert.True(refill == null);
			Assert.Equal(4, _TEMP_Progress.energy.energy);

			// The invalid-copy message stays up: the build is not genuine, so the menu never loads.
			GameObject message = new GameObject("InvalidMessage");
			new GameObject("CheckValid").AddComponent<_TEMP_CheckValid>().invalidMessage = message;
			PlayerLoop.RunFrames(2);
			Assert.True(message.activeSelf);
			Assert.NotEqual("menu", Application.loadedLevelName);

			// Unlocking up to a level, then all of them from the menu, which loads itself again.
			_TEMP_Progress.progress.UnlockToLevel(1);
			Assert.True(_TEMP_Progress.GetLevelPassed(0));
			Assert.False(_TEMP_Progress.GetLevelPassed(1));
			MenuScene menu = MenuScene.Load();
			Assert.False(menu.Level(3).GetComponent<Button>().interactable);
			menu.menu.UnlockAllLevels();
			PlayerLoop.Step();
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.True(menu.menu == null);
			Assert.Equal(1000, _TEMP_Progress.progress.currentLevel);
			menu = MenuScene.Load();
			Assert.True(menu.Level(3).GetComponent<Button>().interactable);
			Assert.False(menu.gate.gameObject.activeSelf);

			// The angle calculator logs the struct and its copy: the copy counts on, the original not.
			logs.Clear();
			new GameObject("Angles").AddComponent<_TEMP_AngleCalculator>();
			Assert.Equal(new[] { "10", "Angles (UnityEngine.GameObject)", "1.5" }, logs.GetRange(0, 3).ToArray());
			Assert.Equal("15", logs[5]);
			Assert.Equal(2, Logged("Callback Successful"));

			// The input test logs the selected object and whether the pointer is over the UI, every frame.
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			new GameObject("InputTest").AddComponent<_TEMP_InputTest>();
			logs.Clear();
			PlayerLoop.RunFrames(3);
			Assert.Equal(3, Logged("False"));

			// The IK test hands both targets to the animator when it asks.
			GameObject body = new GameObject("Body", typeof(Animator));
			_TEMP_IkTest ik = body.AddComponent<_TEMP_IkTest>();
			ik.rightArmTarget = Child(null, "Right").transform;
			ik.leftArmTarget = Child(null, "Left").transform;
			body.AddComponent<FlashlightTest>().coneAngle = 30f;
			PlayerLoop.Step();
			body.SendMessage("OnAnimatorIK", (object)0);

			// The animation cleanup stops every registered animation and strips its clips.
			Animation anim = new GameObject("Anim").AddComponent<Animation>();
			// Its clips as the scene serializes them.
			typeof(Animation).GetField("m_Animations", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(anim, new[] { new AnimationClip { name = "walk" }, new AnimationClip { name = "die" } });
			anim.Play("walk");
			_TEMP_IL2CPPAnimationFix.AddAnimation(anim);
			_TEMP_IL2CPPAnimationFix.CleanupAnimations();
			Assert.False(anim.isPlaying);
			Assert.Null(anim.GetClip("walk"));
			Assert.Null(anim.GetClip("die"));
			NoFaults();
		}
	}
}
