/*
 * Offers returning players a gold reward at most once every 30 days and builds the message that
 * goes with it. GiveReward only reports the amount that is due, or 0. ClaimReward pays out and
 * stores the next allowed time in PlayerPrefs, so callers check with GiveReward first and then
 * claim. GetRewardExcuse names the unfinished achievement that is furthest along.
 */
using UnityEngine;

public static class ChurnReward
{
	public const string nextRewardTimeKey = "nextChurnRewardTime";
	/// <summary>
	/// 30 days in seconds: 2,592,000.
	/// </summary>
	public const int nextRewardCooldown = 30 * 24 * 60 * 60;
	
	public static bool rewardEnabled = false;
	
	static ChurnReward()
	{
	}
	
	public static int GiveReward()
	{
		if (!rewardEnabled)
		{
			return 0;
		}
		
		if (SZ3Achievements.killedZombies == 0)
		{
			return 0;
		}
		
		// If the key is missing, DateTime.MinValue is used, so the first check always finds the
		// reward due. The time is stored with ToString and read back with Parse.
		System.DateTime nextReward = System.DateTime.Parse (PlayerPrefs.GetString (nextRewardTimeKey, System.DateTime.MinValue.ToString ()));
		if (System.DateTime.UtcNow < nextReward) {
			return 0;
		}
		
		return GetGoldAmount();
	}
	
	public static void ClaimReward()
	{
		int gold = GetGoldAmount();
		PlayerPrefs.SetString (nextRewardTimeKey, System.DateTime.UtcNow.AddSeconds (nextRewardCooldown).ToString ());
		_TEMP_Progress.progress.gold.Give (gold);
		SZ3Achievements.AntiChurnIncentiveGiven();
	}

	public static string GetRewardExcuse()
	{
		string achievement = null;
		float percentage = 0.5f;
		// Only achievements past half done and not yet finished count. Each later one replaces the
		// current pick only if its percentage is strictly higher, so with 0.7 and 0.9 the 0.9 one
		// is named.
		if (SZ3Achievements.killedFirstZombiesPercentage < 1 && SZ3Achievements.killedFirstZombiesPercentage > percentage)
		{
			percentage = SZ3Achievements.killedFirstZombiesPercentage;
			achievement = "Good Start";
		}
		if (SZ3Achievements.killedZombiesPercentage < 1 && SZ3Achievements.killedZombiesPercentage > percentage)
		{
			percentage = SZ3Achievements.killedZombiesPercentage;
			achievement = "10K";
		}
		if (SZ3Achievements.smashedZombiesPercentage < 1 && SZ3Achievements.smashedZombiesPercentage > percentage)
		{
			percentage = SZ3Achievements.smashedZombiesPercentage;
			achievement = "ZOOPS";
		}
		if (SZ3Achievements.burnedZombiesPercentage < 1 && SZ3Achievements.burnedZombiesPercentage > percentage)
		{
			percentage = SZ3Achievements.burnedZombiesPercentage;
			achievement = "ZBQ";
		}
		if (SZ3Achievements.explodedZombiesPercentage < 1 && SZ3Achievements.explodedZombiesPercentage > percentage)
		{
			percentage = SZ3Achievements.explodedZombiesPercentage;
			achievement = "Good Gibbing";
		}
		if (SZ3Achievements.headshottedZombiesPercentage < 1 && SZ3Achievements.headshottedZombiesPercentage > percentage)
		{
			percentage = SZ3Achievements.headshottedZombiesPercentage;
			achievement = "Top Popper";
		}

		if (achievement != null)
		{
			// The percentage is rounded to whole percent, so 0.734 becomes 73, and a line break is
			// placed before it.
			return string.Format(Language.Get("CHURN_MESSAGE_PERCENT"), System.Environment.NewLine + Mathf.Round(percentage * 100), achievement);
		}
		
		// If no achievement qualifies, the message falls back to the total kill count.
		return string.Format(Language.Get("CHURN_MESSAGE_AMOUNT"), System.Environment.NewLine + SZ3Achievements.killedZombies);
	}

	static int GetGoldAmount()
	{
		// Pays 10 minus the gold held, but at least 6: 0 gold gives 10, 3 gives 7, and 5 or more
		// gives 6.
		return Mathf.Max(10 - _TEMP_Progress.progress.gold.amount, 6);
	}
}
