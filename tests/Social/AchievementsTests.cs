/*
 * Checks that SZ3Achievements counts the zombie deaths and the gold spent and earned as the game
 * reports them, that a restart keeps only what ReportAchievements saved, and that the achievements
 * button logs all the counts in one line.
 */
using UnityEngine;
using Xunit;

namespace Tests.Social
{
	public class AchievementsTests : SocialTest
	{
		static string Shown(int killed, int smashed, int burned, int exploded, int headshots)
		{
			return string.Format("SZ3Achievements: killed {0}, smashed {1}, burned {2}, exploded {3}, headshots {4}", killed, smashed, burned, exploded, headshots);
		}

		[Fact]
		public void KillsAndGoldAreCountedKeptAtEachLevelEndAndShownByTheButton()
		{
			// A level as the zombies report their deaths, and gold spent and earned.
			for (int i = 0; i < 3; i++)
				SZ3Achievements.KillZombie();
			SZ3Achievements.SmashZombie();
			SZ3Achievements.BurnZombie();
			SZ3Achievements.ExplodeZombie();
			SZ3Achievements.HeadshotZombie();
			_TEMP_Progress.progress.gold.Spend(9);
			_TEMP_Progress.progress.gold.Give(20);
			// Gold spent and given through the progress object is added to the unsigned totals of
			// the achievements.
			Assert.Equal((9u, 20u), (SZ3Achievements.goldSpent, SZ3Achievements.goldEarned));
			Assert.Equal(0.03f, SZ3Achievements.killedFirstZombiesPercentage, 5);
			SZ3Achievements.ReportAchievements();
			// Killed after the level's report: not kept.
			SZ3Achievements.KillZombie();

			PlayerLoop.Reset();
			StartUp.Services();
			// The restart brings back 3 kills and not 4, so the counts come from the saved report
			// and not from memory.
			Assert.Equal((3, 9u, 20u), (SZ3Achievements.killedZombies, SZ3Achievements.goldSpent, SZ3Achievements.goldEarned));

			UIAchievementsButton button = new GameObject("Achievements").AddComponent<UIAchievementsButton>();
			PlayerLoop.Step();
			// The click gets a null event, and the button still logs every count, with one of each
			// special kind of kill.
			button.OnPointerClick(null);
			Assert.Contains(Shown(3, 1, 1, 1, 1), log);
		}
	}
}
