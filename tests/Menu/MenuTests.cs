/*
 * Exercises the menu scene built by MenuScene through the flows a player meets. These include
 * first launch and returning from a level, the title and the back key, daily levels, music under
 * ads and the theme, map buttons with stars, the unlock effect and gates, the level info popup and
 * the gate info popup. Each test starts with no level selected and services started. It acts
 * through taps, direct popup calls and PlayerLoop steps or timed runs, then checks scene objects
 * and _TEMP_Progress state. Dispose additionally fails any test that logged faults.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Menu
{
	public class MenuTests : GameTest
	{
		public MenuTests()
		{
			// Runs before each test. levelId -1 is the value the menu leaves whenever no level is
			// being loaded, as several tests assert after it acts.
			LevelConfig.levelId = -1;
			LevelConfig.reload = false;
			StartUp.Services();
		}

		public override void Dispose()
		{
			// Faults are checked after the base cleanup, so errors logged during teardown also
			// fail the test.
			base.Dispose();
			Assert.Empty(faults);
		}

		// The native ad SDK reporting that an ad's sound starts or ends.
		class AdSound : SZ3Ads
		{
			/// <summary>
			/// Reaches AdListener through the subclass, passing the audio state with "StartUp" as
			/// the second argument.
			/// </summary>
			public static void Report(string state) { AdListener(state, "StartUp"); }
		}

		static UILevelInfo levelInfo { get { return UIPersistentElements.instance.levelInfo; } }
		static UIGateInfo gateInfo { get { return UIPersistentElements.instance.gateInfo; } }

		// Levels 1 and 2 won (three stars, then one): the player stands at the gate before level 3.
		static void WinFirstTwoLevels()
		{
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.3f);
			_TEMP_Progress.FinishLevel(1, 2, 1f, 1f, 1f);
		}

		[Fact]
		public void AFreshStartShowsTheTitleOverTheMapAtTheCurrentLevel()
		{
			// Set to 0 first, so the check that Load sets timeScale to 1 actually shows a change.
			Time.timeScale = 0f;
			MenuScene s = MenuScene.Load();

			Assert.Equal(1f, Time.timeScale);
			Assert.True(s.menu.titleScreen.visible && s.menu.titleScreen.gameObject.activeSelf);
			// The level data update answers at once, so Play is back on.
			Assert.True(s.menu.playButton.activeSelf);
			Assert.Equal(MenuScene.LevelScroll[0], s.scrolled, 3);
			Assert.Same(Resources.Load<Sprite>("Map/map_0"), s.mapImage.GetComponent<Image>().sprite);
			PlayerLoop.Step();
			Assert.True(s.menu.music.isPlaying && s.menu.music.ignoreListenerVolume);
			Assert.Same(s.menu.defaultMusic, s.menu.music.clip);
			Assert.Equal(-1, LevelConfig.levelId);
		}

		[Fact]
		public void ComingBackFromALevelSkipsTheTitleAndScrollsToThatLevel()
		{
			UIPersistentElements persistent = MenuScene.Persistent();
			// One frame for the freshly built persistent UI to start before Show is called on its
			// loading screen.
			PlayerLoop.Step();
			persistent.loadingScreen.Show(); // the level covered the screen before loading the menu
			// The level just left: the menu scrolls to LevelScroll[1] (0.3) for level 2, then
			// resets the id to -1.
			LevelConfig.levelId = 2;
			MenuScene s = MenuScene.Load();

			Assert.False(s.menu.titleScreen.visible || s.menu.titleScreen.gameObject.activeSelf);
			Assert.Equal(MenuScene.LevelScroll[1], s.scrolled, 3);
			Assert.Equal(-1, LevelConfig.levelId);
			// 0.3 s lets the loading screen's 0.25 s hide tween finish, after which it is
			// inactive.
			PlayerLoop.RunSeconds(0.3f);
			Assert.False(persistent.loadingScreen.gameObject.activeSelf);

			// The back button brings the title back.
			MenuScene.PressBack();
			Assert.True(s.menu.titleScreen.visible && s.menu.titleScreen.gameObject.activeSelf);
		}

		[Fact]
		public void ADailyLevelPickedFromTheMenuLoadsWithoutSpendingALife()
		{
			Tests.Options.DailyLevelTests.Start();
			MenuScene s = MenuScene.Load();
			UIDailyLevel daily = UIPersistentElements.instance.dailyLevel = Tests.Options.DailyLevelTests.Popup();
			daily.transform.SetParent(UIPersistentElements.instance.transform, false);
			// Lives are counted before the tap; the same count after the game scene loads shows
			// the daily level used none.
			int lives = _TEMP_Progress.energy.energy;

			MenuScene.Tap(s.daily);
			PlayerLoop.RunSeconds(0.3f);
			Assert.True(daily.visible && daily.backgroundDim.visible);
			MenuScene.Tap(daily.levelButtons[1]);
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal(("game", DailyLevelManager.dailyLevels[1].levelId), (Application.loadedLevelName, LevelConfig.levelId));

			Tests.Level.GameScene.Load();
			Assert.True(Object.FindObjectsOfType<Zombie>().Length > 0);
			Assert.False(daily.gameObject.activeSelf);
			Assert.Equal(lives, _TEMP_Progress.energy.energy);
		}

		[Fact]
		public void TheTitleTapOnTheFirstLaunchPlaysTheFirstLevel()
		{
			MenuScene s = MenuScene.Load();
			Assert.True(_TEMP_Progress.firstLaunch);

			MenuScene.Tap(s.title);
			// On first launch the title tap selects level 1 at once, before any wait.
			Assert.Equal(1, LevelConfig.levelId);
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal("game", Application.loadedLevelName);
			// s.menu == null relies on Unity's destroyed-object equality: the menu went with its
			// scene while the persistent UI survived.
			Assert.True(s.menu == null && UIPersistentElements.instance != null);
		}

		[Fact]
		public void ALaterTitleTapHidesTheTitleAndTheBackButtonBringsItBack()
		{
			// Quit, reset and reloading the saved prefs simulate a second launch, so firstLaunch
			// now reads false.
			PlayerLoop.Quit();
			PlayerLoop.Reset();
			PlayerLoop.ReloadPlayerPrefs();
			StartUp.Services();
			MenuScene s = MenuScene.Load();
			Assert.False(_TEMP_Progress.firstLaunch);

			MenuScene.Tap(s.title);
			PlayerLoop.RunSeconds(0.3f);
			Assert.False(s.menu.titleScreen.visible || s.menu.titleScreen.gameObject.activeSelf);
			Assert.Equal(-1, LevelConfig.levelId);
			Assert.NotEqual("game", Application.loadedLevelName);
			// Once hidden, the ads start up (the first time only records it) and the theme button shows for no code.
			Assert.True(PlayerPrefs.HasKey("adsfirststart"));
			Assert.False(UIPersistentElements.instance.dyingLightButton.activeSelf);

			MenuScene.PressBack();
			Assert.True(s.menu.titleScreen.visible && s.menu.titleScreen.gameObject.activeSelf);
			MenuScene.Tap(s.title);
			PlayerLoop.RunSeconds(0.3f);
			Assert.False(s.menu.titleScreen.gameObject.activeSelf);
		}

		[Fact]
		public void TheMusicFollowsAdSoundAndTheTheme()
		{
			MenuScene s = MenuScene.Load();
			AudioSource music = s.menu.music;

			// Ad audio mutes the music while it plays and unmutes it afterwards.
			AdSound.Report("audio_starting");
			Assert.True(music.mute);
			AdSound.Report("audio_finished");
			Assert.False(music.mute);
			// A player who muted the music stays muted after an ad.
			music.mute = true;
			// The player's own mute survives an ad cycle, so audio_finished restores the state
			// from before the ad instead of forcing mute off.
			AdSound.Report("audio_starting");
			AdSound.Report("audio_finished");
			Assert.True(music.mute);

			// Switching the theme flag changes the clip and the map sprite immediately, without a
			// frame step, and the music keeps playing.
			DyingLightReskin.isActive = true;
			Assert.Same(s.menu.dyingLightMusic, music.clip);
			Assert.True(music.isPlaying);
			Assert.Same(Resources.Load<Sprite>("Map_DL/map_0"), s.mapImage.GetComponent<Image>().sprite);
			DyingLightReskin.isActive = false;
			Assert.Same(s.menu.defaultMusic, music.clip);
			Assert.Same(Resources.Load<Sprite>("Map/map_0"), s.mapImage.GetComponent<Image>().sprite);
		}

		[Fact]
		public void TheMapShowsAButtonPerLevelAndGateWithItsStars()
		{
			WinFirstTwoLevels();
			MenuScene s = MenuScene.Load();

			Assert.Equal(3, s.levels.Length);
			// Active star objects per level: three for level 1, one for level 2 and none for level
			// 3, matching the two FinishLevel calls.
			Assert.Equal(new[] { 3, 1, 0 }, new[] { 1, 2, 3 }.Select(n => new[] { s.Level(n).star0, s.Level(n).star1, s.Level(n).star2 }.Count(g => g.activeSelf)));
			Assert.All(s.levels, b => Assert.True(b.GetComponent<Button>().interactable));
			// The gate before level 3 has been passed: hidden. The player's marker stands at level 3.
			Assert.False(s.gate.gameObject.activeSelf);
			Assert.Equal(MenuScene.LevelScroll[2], s.scrolled, 3);
			UIMapFriend me = Assert.Single(s.friends);
			// The marker sits at level 3's x of 1500 plus the map offset of (0, 80).
			Assert.Equal(new Vector3(1500f, 80f, 0f), me.transform.localPosition);
			Assert.Same(Resources.Load<Sprite>("Friends/User"), me.userImage.sprite);
		}

		[Fact]
		public void ALockedLevelTappedDoesNothing()
		{
			MenuScene s = MenuScene.Load();

			UILevelButton locked = s.Level(3);
			// On a fresh start level 3 is locked: its button is not interactable and its number is
			// hidden.
			Assert.False(locked.GetComponent<Button>().interactable || locked.text.gameObject.activeSelf);
			MenuScene.Tap(locked);
			PlayerLoop.Step();
			Assert.False(levelInfo.visible || levelInfo.gameObject.activeSelf);
		}

		[Fact]
		public void TheCurrentLevelPlaysItsUnlockOnceAndRecordsItAsSeen()
		{
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1f);
			MenuScene s = MenuScene.Load();
			UILevelButton current = s.Level(2);
			Image image = current.GetComponent<Image>();

			// Exactly one unlock effect, for the new current level 2; until it plays, the button
			// image is clear and the number hidden.
			Assert.Single(s.layout.GetComponentsInChildren<UILevelButtonUnlock>());
			Assert.Equal(Color.clear, image.color);
			Assert.False(current.text.gameObject.activeSelf);
			Assert.Equal(0, _TEMP_Progress.lastSeenCurrentLevel);

			// After 3 s the unlock has finished and the level is recorded as seen, moving
			// lastSeenCurrentLevel from 0 to 1.
			PlayerLoop.RunSeconds(3f);
			Assert.Empty(s.layout.GetComponentsInChildren<UILevelButtonUnlock>());
			Assert.Equal(Color.white, image.color);
			Assert.True(current.text.gameObject.activeSelf);
			Assert.NotNull(current.transform.parent.GetComponent<UILevelButtonSpiral>());
			Assert.Equal(900f, current.transform.position.x, 3);
			Assert.Equal(1, _TEMP_Progress.lastSeenCurrentLevel);

			// Back on the menu: the spiral is there at once, no second unlock.
			Application.LoadLevel("menu");
			PlayerLoop.Step();
			s = MenuScene.Load();
			Assert.Empty(s.layout.GetComponentsInChildren<UILevelButtonUnlock>());
			Assert.NotNull(s.Level(2).transform.parent.GetComponent<UILevelButtonSpiral>());
			Assert.Equal(Color.white, s.Level(2).GetComponent<Image>().color);
		}

		[Fact]
		public void TheLevelInfoShowsTheDayGoalsAndScoresAndPlayLoadsTheGame()
		{
			MenuScene s = MenuScene.Load();
			MenuScene.Tap(s.Level(1));

			UILevelInfo info = levelInfo;
			Assert.True(info.visible && info.gameObject.activeSelf);
			Assert.Equal("Day 1", info.levelNameDisplay.text);
			Assert.Equal(new[] { true, false, false }, info.goalImages.Select(g => g.gameObject.activeSelf));
			Assert.Same(Resources.Load<Sprite>("GoalImages/Zombie_01"), info.goalImages[0].sprite);
			Assert.Same(Resources.Load<Sprite>("Weapons/Weapon_01"), info.weaponImage.sprite);
			Assert.Same(Resources.Load<Texture2D>("Backgrounds/Background_01"), info.GetComponent<Image>().material.GetTexture("_BackgroundTex"));
			// The default friends' scores, best first; the player has none yet.
			UIScoreListElement[] rows = info.scoreList.GetComponentsInChildren<UIScoreListElement>();
			// Each row joins the rank and name with the score text.
			Assert.Equal(new[] { "1. Zed 1250", "2. Bob 1100", "3. Rita 1000" }, rows.Select(r => r.userName.text + " " + r.score.text));
			Assert.False(info.scoreList.noFriendsMessage.activeSelf);

			info.Play();
			Assert.Equal(1, LevelConfig.levelId);
			// Play shows the loading screen at once; the game scene is loaded after the 0.3 s
			// wait.
			Assert.True(UIPersistentElements.instance.loadingScreen.visible);
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal("game", Application.loadedLevelName);
		}

		[Fact]
		public void PlayWithNoLivesOpensTheEnergyPopup()
		{
			// Use returns false once no life is left, so this loop spends every life.
			while (_TEMP_Progress.energy.Use())
			{
			}
			MenuScene s = MenuScene.Load();
			MenuScene.Tap(s.Level(1));

			levelInfo.Play();
			UIEnergyPopup energy = levelInfo.energyPopup;
			Assert.True(energy.visible && energy.gameObject.activeSelf);
			Assert.Equal(Language.Get("FREE"), energy.cost.text);
			// With no lives, Play leaves the selection at -1, does not load the game, and keeps
			// the level info open beneath the popup.
			Assert.Equal(-1, LevelConfig.levelId);
			PlayerLoop.RunSeconds(0.3f);
			Assert.NotEqual("game", Application.loadedLevelName);
			Assert.True(levelInfo.visible);
		}

		[Fact]
		public void AGateButtonNeverOpensButItsInfoPlaysTheGateLevel()
		{
			MenuScene s = MenuScene.Load();

			// Ahead of the player: shown, not clickable; a tap opens nothing.
			Assert.True(s.gate.gameObject.activeSelf);
			Assert.False(s.gate.GetComponent<Button>().interactable);
			MenuScene.Tap(s.gate);
			PlayerLoop.Step();
			Assert.False(gateInfo.visible);

			// ShowGateInfo is called directly with organizedGates[2] and index 0; all three
			// markers are off in that case.
			s.menu.ShowGateInfo(_TEMP_Progress.levelsDirectory.organizedGates[2], 0);
			Assert.True(gateInfo.visible && gateInfo.backgroundDim.visible);
			Assert.False(gateInfo.level0Marker.activeSelf || gateInfo.level1Marker.activeSelf || gateInfo.level2Marker.activeSelf);
			Assert.True(gateInfo.playButton.activeSelf);
			// While gate energy is available, waitTime reads "Play" and the cost reads "9".
			Assert.Equal(("Play", "9"), (gateInfo.waitTime.time.text, gateInfo.cost.text));

			gateInfo.Play();
			// The gate's level id, 201, becomes the selection.
			Assert.Equal(201, LevelConfig.levelId);
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal("game", Application.loadedLevelName);
		}

		[Fact]
		public void TheGateInfoWaitsForGateEnergyInvitesAndSellsThePass()
		{
			WinFirstTwoLevels();
			MenuScene s = MenuScene.Load();
			int changed = 0;
			_TEMP_Progress.progress.onCurrentLevelChanged += () => changed++;
			// Index 1 this time; after two wins only level0Marker is on.
			s.menu.ShowGateInfo(_TEMP_Progress.levelsDirectory.organizedGates[2], 1);
			Assert.True(gateInfo.level0Marker.activeSelf);
			Assert.False(gateInfo.level1Marker.activeSelf);

			// Gate energy spent: Play hides and does nothing; the wait shows instead.
			_TEMP_Progress.gateEnergy.Use();
			PlayerLoop.Step();
			Assert.False(gateInfo.playButton.activeSelf);
			Assert.StartsWith(Language.Get("GATE_TIMER"), gateInfo.waitTime.time.text);
			gateInfo.Play();
			Assert.Equal(-1, LevelConfig.levelId);

			// Invite (signed in here): the invite dialogue is asked for; nothing passes until it succeeds.
			gateInfo.Invite();
			Assert.True(gateInfo.visible);
			Assert.Equal(0, changed);

			// Purchase leaves 41 gold and raises onCurrentLevelChanged once; within 0.3 s the
			// panel and its dim have hidden.
			gateInfo.Purchase();
			Assert.Equal(41, _TEMP_Progress.progress.gold.amount);
			Assert.Equal(1, changed);
			PlayerLoop.RunSeconds(0.3f);
			Assert.False(gateInfo.visible || gateInfo.gameObject.activeSelf);
			Assert.False(gateInfo.backgroundDim.visible);
		}
	}
}
