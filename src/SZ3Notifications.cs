using System;
using UnityEngine;

/// <summary>
/// Local notifications: on exit the "lives full" reminder is scheduled for when energy refills, and
/// on resume it is cleared. Nothing is sent here; the schedule is logged.
/// </summary>
public static class SZ3Notifications
{
	public const string sendLivesNotificationKey = "sendLivesNotification";

	public static bool sendLivesNotification
	{
		get { return PlayerPrefs.GetInt(sendLivesNotificationKey, 1) == 1; }
		set { PlayerPrefs.SetInt(sendLivesNotificationKey, value ? 1 : 0); }
	}

	public static DateTime? livesNotificationTime { get; private set; }

	public static void OnExit()
	{
		OnResume();
		EnergySystem energy = _TEMP_Progress.energy;
		if (!sendLivesNotification || energy == null || energy.energyFull)
		{
			return;
		}
		// The meter refills one unit at nextRecharge and then one every rechargeRate seconds.
		livesNotificationTime = energy.nextRecharge.AddSeconds((energy.maxEnergy - energy.energy - 1) * energy.rechargeRate);
		Debug.Log("Notification scheduled: lives full at " + livesNotificationTime.Value.ToString("u"));
	}

	public static void OnResume()
	{
		livesNotificationTime = null;
	}
}
