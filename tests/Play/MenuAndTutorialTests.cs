/*
 * Tests HUD flows in shipped levels opened through PlayKit: the quit menu pausing time, restart
 * and next both passing through the level info popup before a scene load, and a tutorial on a
 * firing point that withholds aiming and firing until its steps are met. PlayTest also fails a
 * test that logged any fault.
 */
using UnityEngine;
using Tests.Level;
using Xunit;
using static Tests.Play.PlayKit;

namespace Tests.Play
{
	public class MenuAndTutorialTests : PlayTest
	{
		static UILevelInfo levelInfo { get { return UIPersistentElements.instance.levelInfo; } }

		[Fact]
		public void TheMenuPausesTheLevel_ClosingItResumes_QuittingReturnsToTheMenuScene()
		{
			// The manager is kept so its destruction can be checked once the menu scene has
			// loaded.
			LevelManager m = Open(2);

			hud.ShowMenu();
			Assert.True(hud.quitLevel.visible);
			Assert.Equal(0f, Time.timeScale);
			Assert.False(hud.topBar.visible);
			hud.quitLevel.Close();
			Assert.False(hud.quitLevel.visible);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(hud.topBar.visible);

			// The back button opens it too.
			Tests.Menu.MenuScene.PressBack();
			Assert.True(hud.quitLevel.visible);
			hud.quitLevel.Accept();
			Assert.True(RunUntil(() => Application.loadedLevelName == "menu", 2f));
			// Quitting loads the menu without flagging a reload.
			Assert.False(LevelConfig.reload);
			// A destroyed Unity object compares as false, so this shows the level's manager is
			// gone.
			Assert.False(m);
		}

		[Fact]
		public void RestartShowsTheLevelsInfoAndPlayingReloadsTheGameSceneAsAReplay()
		{
			Open(1);
			// A single screen restarts instead of rewinding.
			Assert.True(hud.restartButton.gameObject.activeSelf);
			Assert.False(hud.rewindButton.gameObject.activeSelf);

			hud.Restart();
			Assert.True(levelInfo.visible);
			levelInfo.Play();
			Assert.True(RunUntil(() => Application.loadedLevelName == "game", 2f));
			// A restart reloads the same level id with the reload flag set, marking it as a
			// replay.
			Assert.True(LevelConfig.reload);
			Assert.Equal(1, LevelConfig.levelId);
		}

		[Fact]
		public void NextAfterAWinShowsTheNextLevelsInfoAndPlayingLoadsIt()
		{
			Open(2);
			// As a directory with no gate between level_02 and level_03 would be.
			_TEMP_Progress.levelsDirectory.organizedGates.Clear();
			// These five shots complete level_02's goal and finish its areas, bringing up the win
			// popup.
			Shoot(AlongTheFloor);
			Shoot(AlongTheFloor);
			Shoot(Upwards());
			Shoot(Upwards());
			Fire(Upwards());
			Assert.True(RunUntil(() => hud.levelWin.nextButton.visible, 15f));

			hud.levelWin.Next();
			Assert.False(hud.levelWin.visible);
			Assert.True(levelInfo.visible);
			levelInfo.Play();
			Assert.True(RunUntil(() => Application.loadedLevelName == "game", 2f));
			// Next follows the directory's order, so level 2 leads to level 3 as a fresh load.
			Assert.Equal(3, LevelConfig.levelId);
			Assert.False(LevelConfig.reload);
		}

		[Fact]
		public void AFiringPointsTutorialShowsItsTextBlocksWhatItSaysAndMovesOnByItsConditions()
		{
			LevelManager m = Open(2);
			// The tutorial is attached to the second firing point, which the first shot below
			// reaches.
			m.pathPoints[1].tutorial = TutorialQueue.Load("Tutorial_Aim");
			Assert.False(hud.tutorialText.visible);
			Shoot(Upwards());

			// Reaching the firing point begins it.
			Assert.True(hud.tutorialText.visible);
			Assert.Equal("Tap a power-up to get it ready", hud.tutorialText.instructionsText.text);
			Assert.False(m.character.allowAiming);
			SelectablePowerup powerup = ScriptableObject.CreateInstance<SelectablePowerupDouble>();
			powerup.Initialize(m, null, null);
			// Selecting and then deselecting a power-up completes the first step and allows
			// aiming.
			powerup.Select();
			PlayerLoop.Step();
			powerup.Deselect();
			Assert.True(m.character.allowAiming);

			Assert.Equal("Hold your finger down to aim", hud.tutorialText.instructionsText.text);
			Assert.False(m.character.allowFiring);
			Assert.False(m.eventSystem.enabled);
			// A short hold and release fires nothing yet.
			GameScene.Drag(0.6f, AlongTheFloor);
			PlayerLoop.RunSeconds(0.5f);
			Assert.Equal(4, m.shotsRemaining);
			Assert.Equal("Hold your finger down to aim", hud.tutorialText.instructionsText.text);

			GameScene.Touch(AlongTheFloor, TouchPhase.Began);
			// Holding for 1.2 seconds completes the aiming step, which allows firing and
			// re-enables the event system.
			PlayerLoop.RunSeconds(1.2f);
			Assert.Equal("Let go to fire", hud.tutorialText.instructionsText.text);
			Assert.True(m.character.allowFiring);
			Assert.True(m.eventSystem.enabled);

			GameScene.Touch(AlongTheFloor, TouchPhase.Ended);
			PlayerLoop.RunSeconds(0.5f);
			Assert.False(hud.tutorialText.visible);
			// Releasing fires one shot, 4 to 3, and ends the tutorial.
			Assert.Equal(3, m.shotsRemaining);
		}
	}
}
