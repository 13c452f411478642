/*
 * Plays level_04 and level_05 through the play helpers and watches the level state and the HUD.
 * The first test clears level_04's repeating group in the last area and checks that it comes back
 * while shots remain, but not after the last shot. The theory checks that the rewind tutorial
 * shows only in level_05, while the rewind button is highlighted in both.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.Play.PlayKit;

namespace Tests.Play
{
	// level_04 and level_05: level_02's three areas (1, 1 and 3 shots, a goal of 8) with the first
	// two zombies on a ledge above the hero's path (columns 6 and 9); level_04's group repeats.
	public class WavesTests : PlayTest
	{
		[Fact]
		public void OnceNothingMovesARepeatingGroupRefillsTheBoardWhileShotsRemain_NotAfterTheLastShot()
		{
			LevelManager m = Open(4);
			Shoot(Upwards());
			Shoot(Upwards());
			// Each of the first two areas holds one shot, so after two upward shots the hero walks
			// on to area 2, which has three shots.
			Assert.True(RunUntil(() => !m.controlDisabled));
			Assert.Equal(2, m.currentArea);
			Assert.Equal(new[] { 25, 29, 36, 40, 47, 51 }, Columns());

			Fire(AlongTheFloor);
			Assert.True(RunUntil(() => Columns().Length == 0));
			// The group repeats only once the board is empty, so the test waits for it to clear
			// first.
			Assert.True(RunUntil(() => Columns().Length > 0));
			Assert.Equal(new[] { 25, 29, 36, 40, 47, 51 }, Columns());
			// One of area 2's three shots has been spent on the floor shot.
			Assert.Equal(2, m.currentShots);

			RunUntil(() => !m.controlDisabled);
			Shoot(Upwards());
			RunUntil(() => !m.controlDisabled);
			Fire(Upwards());
			// A longer timeout, because the last shot ends the level on either the win or the
			// continue screen.
			Assert.True(RunUntil(() => hud.levelWin.visible || hud.continueScreen.visible, 15f));
			Assert.Equal(0, m.currentShots);
			// No refill follows the last shot.
			Assert.Empty(Columns());
		}

		[Theory]
		[InlineData(4, false)]
		[InlineData(5, true)]
		public void ZombiesLeftBehindOnTheWayShowTheRewindTutorialFromLevelIndex4(int levelId, bool shown)
		{
			LevelManager m = Open(levelId);
			Shoot(Upwards());

			Assert.Equal(1, m.currentArea);
			// The tutorial text takes the top bar's place, so exactly one of the two is visible.
			Assert.Equal(shown, hud.tutorialText.visible);
			Assert.Equal(!shown, hud.topBar.visible);
			Assert.True(hud.rewindButtonHighlight.highlighted);
		}
	}
}
