/*
 * Covers saved progress: lives, the current level, scores, stars, the used refill and gold. These
 * are changed through level finishes and store purchases, then read back after relaunches. Pause
 * and quit write the main save file; a relaunch without either shows what a killed app keeps. A
 * value edited inside the file reads as its default, and a purchase that costs more than the gold
 * held is refused.
 */
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests.Progress
{
	// Saved progress, scores and gold as the start-up loads them and the level end and store change them.
	public class ProgressTests : GameTest
	{
		static SZ3SavedProgressData progress { get { return _TEMP_Progress.progress; } }
		/// <summary>
		/// Levels are looked up by level id, not by position.
		/// </summary>
		static LevelInfo Level(int id) { return _TEMP_Progress.levelsDirectory.organizedLevels[id]; }

		[Fact]
		public void PauseAndQuitSaveEverything_AKilledAppKeepsOnlyWhatWasSaved()
		{
			ProgressKit.Launch();
			_TEMP_Progress.StartLevel(0);
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.2f);
			progress.UseRefill();
			GoogleIAB.allowNextPurchaseForTesting();
			SZ3IAP.gold[0].Purchase();
			// The frames let the purchase finish before the two lives are spent.
			PlayerLoop.RunFrames(2);
			_TEMP_Progress.StartLevel(1);
			_TEMP_Progress.StartLevel(1);
			PlayerLoop.Pause(true);
			Assert.True(File.Exists(ProgressKit.PathOf(ProgressKit.MainSave)));
			// Saving leaves only the main file, with no temporary copy behind it.
			Assert.False(File.Exists(ProgressKit.PathOf(ProgressKit.MainSave + "_temp")));

			ProgressKit.Relaunch();
			// The won level gave its life back, so only the two later starts count: 5 - 2 = 3.
			Assert.Equal(3, _TEMP_Progress.energy.energy);
			Assert.Equal(1, progress.currentLevel);
			Assert.Equal(1.2f, Level(1).score);
			Assert.True(progress.usedRefill);
			// The starting 50 gold plus the bought pack.
			Assert.Equal(70, progress.gold.amount);
			Assert.True(SZ3IAP.gold[0].purchased);

			_TEMP_Progress.StartLevel(1);
			PlayerLoop.Quit();
			ProgressKit.Relaunch();
			// Quit saves as pause does, so the third life spent is kept.
			Assert.Equal(2, _TEMP_Progress.energy.energy);

			// No pause or quit before the kill: the life spent since is not on disk.
			_TEMP_Progress.StartLevel(1);
			ProgressKit.Relaunch();
			Assert.Equal(2, _TEMP_Progress.energy.energy);
		}

		[Fact]
		public void AValueEditedInTheFileReadsAsItsDefault()
		{
			ProgressKit.Launch();
			progress.gold.Spend(20);
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.2f);
			PlayerLoop.Quit();

			// The stored gold bytes change while their hash stays as it was, so the two no longer
			// match.
			ProgressKit.Relaunch(() => ProgressKit.Tamper(SZ3SavedProgressData.fileName, SZ3ProgressData.goldKey + Currency.amountKey));
			var bar = ProgressKit.TopBar();
			PlayerLoop.Step();
			// The gold reads as its default of 50, not the 30 that was saved.
			Assert.Equal("50", bar.goldDisplay.currencyCount.text);
			// Other keys in the same file still read.
			Assert.Equal(1, progress.currentLevel);
		}

		[Fact]
		public void LevelAdvancesOnlyOnFullCompletion_AReplayKeepsTheBestScore_StarsFollowThresholds()
		{
			ProgressKit.Launch();

			LevelEndData end = _TEMP_Progress.FinishLevel(0, 1, 0.9f, 0.5f, 0.9f);
			Assert.False(end.firstCompletion);
			end = _TEMP_Progress.FinishLevel(0, 1, 1f, 0.96f, 0.96f);
			// Neither of the first two finishes counts as a first completion.
			Assert.False(end.firstCompletion);
			Assert.Equal(0, progress.currentLevel);
			Assert.Equal(0f, Level(1).score);

			end = _TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.12f);
			Assert.True(end.firstCompletion);
			Assert.Equal(3, end.attempts);
			// Of the three finishes, two are counted here.
			Assert.Equal(2, end.foo95Attempts);
			Assert.Equal(1, progress.currentLevel);
			Assert.True(_TEMP_Progress.GetLevelPassed(0));
			// A score of 1.12 earns two stars.
			Assert.Equal(2, Level(1).stars);

			// A level below the current one: progress is left alone, a better score is kept.
			end = _TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.3f);
			Assert.False(end.firstCompletion);
			// A replay of a passed level counts no attempts.
			Assert.Equal(0, end.attempts);
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.05f);
			Assert.Equal(1, progress.currentLevel);
			// The lower 1.05 does not replace the best score of 1.3.
			Assert.Equal(1.3f, Level(1).score);
			Assert.Equal(3, Level(1).stars);

			_TEMP_Progress.FinishLevel(1, 2, 0.7f, 0.5f, 0.5f);
			_TEMP_Progress.FinishLevel(-1, 101, 1f, 1f, 1.05f);
			// Only the failed finish at level index 1 counts as an attempt.
			Assert.Equal(1, progress.attempts);
			Assert.Equal(1, Level(101).stars);

			ProgressKit.Relaunch();
			Assert.Equal(1, progress.currentLevel);
			Assert.Equal(1, progress.attempts);
			// Three stars for level 1 plus one for level 101 give four.
			Assert.Equal(4, _TEMP_Progress.levelsDirectory.stars);
		}

		[Fact]
		public void ItemsCostWhatStartUpSets_AnOverSpendIsRefusedAndLeavesTheGold()
		{
			ProgressKit.Launch();
			var bar = ProgressKit.TopBar();
			PlayerLoop.Step();
			Assert.Equal("50", bar.goldDisplay.currencyCount.text);

			// Continue: 9 plus 3 per continue already used this level; rewind 6; gate skip 9.
			Assert.True(_TEMP_Progress.levelContinue.Purchase(2));
			// A continue costs 9 + 3 × 2 = 15 here, so 50 - 15 = 35.
			Assert.Equal(35, progress.gold.amount);
			Assert.True(_TEMP_Progress.levelRewind.Purchase());
			Assert.True(_TEMP_Progress.gateSkip.Purchase());
			// A rewind costs 6 and a gate skip 9, so 35 - 15 = 20.
			Assert.Equal(20, progress.gold.amount);

			progress.gold.Spend(15);
			// Only 5 gold is left after spending 15, so the 6-gold rewind is refused.
			Assert.False(_TEMP_Progress.levelRewind.Purchase());
			Assert.False(_TEMP_Progress.levelContinue.Purchase(0));
			Assert.False(progress.gold.Spend(6));
			PlayerLoop.RunSeconds(1f);
			// The wait gives the gold display time to show the new amount.
			Assert.Equal("5", bar.goldDisplay.currencyCount.text);

			ProgressKit.Relaunch();
			// Even a kill with no pause or quit still finds 5 gold on the next launch.
			Assert.Equal(5, progress.gold.amount);
		}
	}
}
