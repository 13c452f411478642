/*
 * Keeps kill, gold and anti-churn counters in static properties: Initialize loads them from
 * PlayerPrefs once, the one-line methods raise them in memory only, and the private Save writes
 * all eight back. ReportAchievements and AntiChurnIncentiveGiven are the only callers of Save, so
 * counts raised since the last of those calls are lost if the app stops. The percentage properties
 * are computed on each read from the live counts and are never stored.
 */
using UnityEngine;

/// <summary>
/// Achievements and play statistics, counted and kept on the device in PlayerPrefs. There is no
/// achievements service here: sign-in and the achievements screen are only logged.
/// </summary>
public static class SZ3Achievements
{
	/// <summary>
	/// Every stored key is this prefix plus a fixed suffix, and Initialize and Save must use
	/// identical suffixes or the counts start over from zero.
	/// </summary>
	public const string keyPrefix = "achievement_";

	// Counts that complete each achievement.
	public const int killedFirstZombiesGoal = 100;		// "Good Start"
	/// <summary>
	/// This goal and the one above both measure the same killedZombies counter.
	/// </summary>
	public const int killedZombiesGoal = 10000;		// "10K"
	public const int smashedZombiesGoal = 500;		// "ZOOPS"
	public const int burnedZombiesGoal = 500;			// "ZBQ"
	public const int explodedZombiesGoal = 500;		// "Good Gibbing"
	public const int headshottedZombiesGoal = 500;	// "Top Popper"

	public static bool finishedInitialization { get; private set; }

	public static int killedZombies { get; private set; }
	public static int smashedZombies { get; private set; }
	public static int burnedZombies { get; private set; }
	public static int explodedZombies { get; private set; }
	public static int headshottedZombies { get; private set; }
	/// <summary>
	/// Stored through an int cast that keeps all 32 bits, so a total above int.MaxValue is kept as
	/// a negative int and reads back unchanged.
	/// </summary>
	public static uint goldSpent { get; private set; }
	public static uint goldEarned { get; private set; }
	public static int antiChurnIncentives { get; private set; }

	// Progress toward each achievement, 0 to 1.
	public static float killedFirstZombiesPercentage { get { return Progress(killedZombies, killedFirstZombiesGoal); } }
	public static float killedZombiesPercentage { get { return Progress(killedZombies, killedZombiesGoal); } }
	public static float smashedZombiesPercentage { get { return Progress(smashedZombies, smashedZombiesGoal); } }
	public static float burnedZombiesPercentage { get { return Progress(burnedZombies, burnedZombiesGoal); } }
	public static float explodedZombiesPercentage { get { return Progress(explodedZombies, explodedZombiesGoal); } }
	public static float headshottedZombiesPercentage { get { return Progress(headshottedZombies, headshottedZombiesGoal); } }

	public static void Initialize()
	{
		// A second call returns here, so the stored values never overwrite the live counts
		// mid-session.
		if (finishedInitialization)
			return;

		// Any count raised before this first call is replaced by the stored value.
		killedZombies = PlayerPrefs.GetInt(keyPrefix + "killed", 0);
		smashedZombies = PlayerPrefs.GetInt(keyPrefix + "smashed", 0);
		burnedZombies = PlayerPrefs.GetInt(keyPrefix + "burned", 0);
		explodedZombies = PlayerPrefs.GetInt(keyPrefix + "exploded", 0);
		headshottedZombies = PlayerPrefs.GetInt(keyPrefix + "headshotted", 0);
		goldSpent = (uint)PlayerPrefs.GetInt(keyPrefix + "goldSpent", 0);
		goldEarned = (uint)PlayerPrefs.GetInt(keyPrefix + "goldEarned", 0);
		antiChurnIncentives = PlayerPrefs.GetInt(keyPrefix + "antiChurn", 0);

		finishedInitialization = true;
	}

	public static void KillZombie() { killedZombies++; }
	public static void SmashZombie() { smashedZombies++; }
	public static void BurnZombie() { burnedZombies++; }
	public static void ExplodeZombie() { explodedZombies++; }
	public static void HeadshotZombie() { headshottedZombies++; }
	public static void GoldSink(uint amount) { goldSpent += amount; }
	public static void GoldSource(uint amount) { goldEarned += amount; }

	public static void AntiChurnIncentiveGiven()
	{
		antiChurnIncentives++;
		// Saved at once, unlike the kill and gold counters.
		Save();
	}

	/// <summary>
	/// Stores the counts; called at the end of each level.
	/// </summary>
	public static void ReportAchievements()
	{
		Save();
	}

	public static void PromptAuthentication()
	{
		Debug.Log("SZ3Achievements: no achievements service to sign in to");
	}

	public static void ShowAchievements()
	{
		Debug.Log(string.Format("SZ3Achievements: killed {0}, smashed {1}, burned {2}, exploded {3}, headshots {4}",
			killedZombies, smashedZombies, burnedZombies, explodedZombies, headshottedZombies));
	}

	static void Save()
	{
		PlayerPrefs.SetInt(keyPrefix + "killed", killedZombies);
		PlayerPrefs.SetInt(keyPrefix + "smashed", smashedZombies);
		PlayerPrefs.SetInt(keyPrefix + "burned", burnedZombies);
		PlayerPrefs.SetInt(keyPrefix + "exploded", explodedZombies);
		PlayerPrefs.SetInt(keyPrefix + "headshotted", headshottedZombies);
		PlayerPrefs.SetInt(keyPrefix + "goldSpent", (int)goldSpent);
		PlayerPrefs.SetInt(keyPrefix + "goldEarned", (int)goldEarned);
		PlayerPrefs.SetInt(keyPrefix + "antiChurn", antiChurnIncentives);
	}

	static float Progress(int count, int goal)
	{
		// Dividing as float keeps fractions: 250 smashed against 500 gives 0.5, while 10000 killed
		// against the goal of 100 gives 100, clamped to 1.
		return Mathf.Clamp01((float)count / goal);
	}
}
