using System;

/// <summary>
/// A stamp card: each claim pays the reward under the current stamp and moves on to the next one,
/// wrapping after the last, then waits out the cooldown. Kept in the file under keys prefixed with
/// the name.
/// </summary>
public class PunchCard
{
	public const string progressKey = "_progress";
	public const string nextRewardKey = "_nextReward";

	protected PunchCardReward[] _rewards;
	protected int _cooldown; // Seconds from a claim until the next reward
	protected ObfuscatedFile _file;
	protected string _name;

	public int progress { get; protected set; }
	public DateTime nextReward { get; protected set; }

	public TimeSpan cooldownTimer
	{
		get
		{
			return nextReward - DateTime.UtcNow;
		}
	}

	public bool rewardAvailable
	{
		get
		{
			return DateTime.UtcNow >= nextReward;
		}
	}

	public PunchCard(PunchCardReward[] rewards, int cooldown, ObfuscatedFile file, string n)
	{
		_rewards = rewards;
		_cooldown = cooldown;
		_file = file;
		_name = n;

		// A stored progress past the card (for instance a shorter card) starts it over.
		progress = _file.GetInt(_name + progressKey, 0);
		if (progress < 0 || progress >= _rewards.Length)
			progress = 0;

		// A new card has its first reward ready.
		nextReward = _file.GetDateTime(_name + nextRewardKey, DateTime.UtcNow);
	}

	/// <summary>
	/// Returns false, paying nothing, while the cooldown runs.
	/// </summary>
	public bool ClaimCurrentReward()
	{
		if (!rewardAvailable)
			return false;

		_rewards[progress].Give();
		progress = (progress + 1) % _rewards.Length;
		nextReward = DateTime.UtcNow.AddSeconds(_cooldown);

		return true;
	}

	public void Save()
	{
		_file.SetInt(_name + progressKey, progress);
		_file.SetDateTime(_name + nextRewardKey, nextReward);
	}
}
