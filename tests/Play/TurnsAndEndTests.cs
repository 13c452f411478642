using UnityEngine;
using Tests.Level;
using Xunit;
using static Tests.Play.PlayKit;

namespace Tests.Play
{
	// level_02: three areas (firing points at x -52, -30, -8 with 1, 1 and 3 shots), one goal of 8
	// zombies, zombies on the floor at columns 6, 9, 14, 18, 25, 29 and, per later screen, 36, 40 and
	// 47, 51. level_03: one area, 3 shots, a goal of 5. single_01: a single screen, 2 shots, 4 zombies.
	public class TurnsAndEndTests : PlayTest
	{
		[Fact]
		public void WhenTheAreasShotIsUsedTheHeroWalksToTheNextFiringPointPunchingZombiesOnTheWayAndTheCameraFollows()
		{
			LevelManager m = Open(2);
			Camera cam = GameScene.camera;
			Assert.Equal(-22f, cam.transform.position.x, 1);

			// The bullet comes down on column 9; the turn goes on while anything moves.
			Fire(Upwards());
			Assert.True(m.turnInProgress);
			PlayerLoop.RunSeconds(2f);
			float x = m.character.transform.position.x;
			Assert.True(x > -52f && x < -30f, "walking: " + x);
			Assert.True(m.turnInProgress);

			Assert.True(RunUntil(() => !m.controlDisabled));
			Assert.Equal(1, m.currentArea);
			Assert.Equal(new Vector3(-30f, -16f, 0f), m.character.transform.position);
			Assert.Equal(0f, cam.transform.position.x, 1);
			// Column 6 stood in the way; the next screen's wave is in.
			Assert.Equal(new[] { 14, 18, 25, 29, 36, 40 }, Columns());
			Assert.Equal("2/8", hud.goals.goalImages[0].goalText.text);
			Assert.Equal(1, m.currentShots);
			Assert.Equal(4, ShotsShown());
			Assert.False(m.turnInProgress);
		}

		[Fact]
		public void AllGoalsCompleteWithShotsLeftSetsOffTheRampage_TheFinalAreaOpensWithTheLastStand()
		{
			LevelManager m = Open(2);
			Shoot(AlongTheFloor);
			Assert.Equal("6/8", hud.goals.goalImages[0].goalText.text);
			Assert.False(LevelManager.rampage);

			Fire(AlongTheFloor);
			Assert.True(RunUntil(() => LevelManager.rampage));
			Assert.True(m.zombieGoals[0].complete);
			Assert.True(hud.rampage.gameObject.activeSelf);
			Assert.False(hud.topBar.visible);
			Assert.Equal(1f, hud.goals.goalImages[0].checkMark.color.a);
			Assert.False(hud.lastStand.framing.visible);

			Assert.True(RunUntil(() => hud.lastStand.framing.visible, 3f));
			Assert.Equal(2, m.currentArea);
			Assert.True(hud.topBar.visible);
			Assert.True(RunUntil(() => !m.controlDisabled));
			Assert.Equal(3, m.currentShots);
			Assert.Equal(3, ShotsShown());
		}

		[Fact]
		public void PlayingALevelThroughWithEveryGoalCompleteWins_StarsByItsThresholds_ScoreSavedLevelAdvancedLifeBack()
		{
			LevelManager m = Open(2);
			Assert.Equal(4, _TEMP_Progress.energy.energy);
			Shoot(AlongTheFloor);
			Shoot(AlongTheFloor);
			RunUntil(() => !m.controlDisabled);
			// 8 of 8: one star; two need 9 (112.5%), three 10 (125%).
			Assert.True(hud.stars.star_0.activated);
			Assert.False(hud.stars.star_1.activated);
			Shoot(Upwards());
			Shoot(Upwards());
			Fire(Upwards());
			Assert.False(hud.levelWin.visible);

			Assert.True(RunUntil(() => hud.levelWin.visible));
			Assert.False(hud.topBar.visible);
			PlayerLoop.RunSeconds(3f);
			Assert.True(hud.levelWin.title.visible && hud.levelWin.score.visible && hud.levelWin.nextButton.visible);
			Assert.Equal("Score: 1000", hud.levelWin.scoreText.text);
			Assert.True(hud.levelWin.starAnimation0.gameObject.activeSelf);
			Assert.False(hud.levelWin.starAnimation1.gameObject.activeSelf);

			LevelInfo info = _TEMP_Progress.levelsDirectory.organizedLevels[2];
			Assert.Equal(1f, info.score);
			Assert.Equal(1, info.stars);
			Assert.Equal(2, _TEMP_Progress.progress.currentLevel);
			Assert.Equal(5, _TEMP_Progress.energy.energy);
		}

		[Fact]
		public void ASingleScreenIsWonAtOnceWhenItsZombiesAreCleared_EachShotLeftRaisesTheRating()
		{
			LevelManager m = Open(101);
			Fire(AlongTheFloor);

			Assert.True(RunUntil(() => hud.levelWin.visible));
			Assert.Equal(1, m.shotsRemaining);
			PlayerLoop.RunSeconds(3f);
			// 1 + 1 shot left = 2, past the three-star mark of 1.25.
			Assert.True(hud.levelWin.starAnimation2.gameObject.activeSelf);
			Assert.Equal("Score: 2000", hud.levelWin.scoreText.text);
			Assert.Equal(2f, _TEMP_Progress.levelsDirectory.organizedLevels[101].score);
			// A daily single level costs no life and moves no level on.
			Assert.Equal(5, _TEMP_Progress.energy.energy);
			Assert.Equal(0, _TEMP_Progress.progress.currentLevel);
		}

		[Fact]
		public void RunningOutOfShotsWithGoalsLeftOffersAContinue_DecliningItLoses()
		{
			// A player who has continued before is offered a paid continue, which can be declined.
			LevelManager m = Open(3);
			_TEMP_Progress.progress.UseContinue();
			Shoot(Upwards());
			Shoot(Upwards());
			Fire(Upwards());

			Assert.True(RunUntil(() => hud.continueScreen.visible));
			Assert.Equal(0f, Time.timeScale);
			Assert.True(hud.continueScreen.closeButton.gameObject.activeSelf);
			Assert.False(hud.levelLose.visible);

			hud.continueScreen.Close();
			Assert.False(hud.continueScreen.visible);
			Assert.True(hud.levelLose.visible);
			Assert.Equal("0/5", hud.levelLose.goalImages[0].goalText.text);
			Assert.False(hud.levelLose.goalImages[1].gameObject.activeSelf);
			Assert.Same(m.characterPrefab.loseSprite, hud.levelLose.characterImage.sprite);
			Assert.False(hud.levelWin.visible);

			Assert.Equal(0f, _TEMP_Progress.levelsDirectory.organizedLevels[3].score);
			Assert.Equal(0, _TEMP_Progress.progress.currentLevel);
			Assert.Equal(4, _TEMP_Progress.energy.energy);
		}
	}
}
