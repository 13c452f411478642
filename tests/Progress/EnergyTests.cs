/*
 * Checks how lives and gate energy change over a session. Lives are spent by starting a level,
 * given back by a win, refilled every 1800 s while the app is closed, and bought back in the lives
 * popup. Relaunches edit the save while the app is closed to move recharge times. Gold spent in
 * the popup is counted through the recorded analytics events.
 */
using System;
using System.Linq;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using UnityEngine;
using Xunit;

namespace Tests.Progress
{
	// Lives and gate energy: spent and given back by levels, refilled by the clock and the lives popup.
	public class EnergyTests : GameTest
	{
		static EnergySystem energy { get { return _TEMP_Progress.energy; } }

		static int GoldSpentEvents()
		{
			// Counts the recorded "gold_spent" events, so a test can compare the count before and
			// after a purchase.
			return MobileAnalyticsManager.GetOrCreateInstance(null, null, "YOUR_MOBILE_ANALYTICS_APP_ID").RecordedEvents.Count(e => e.EventType == "gold_spent");
		}

		// As LevelManager does for the first level: a life on start, the result at the end.
		static void PlayLevel(float completion)
		{
			_TEMP_Progress.StartLevel(0);
			// A completion below 1 is a loss, so the life started with is not given back.
			_TEMP_Progress.FinishLevel(0, 1, completion, completion, completion);
		}

		[Fact]
		public void StartingALevelSpendsALife_WinningGivesItBack_TheTopBarShowsLivesAndTimeToNext()
		{
			ProgressKit.Launch();
			UIEnergyDisplay display = ProgressKit.TopBar().energyDisplay;
			PlayerLoop.Step();
			Assert.Equal("5/5", display.energyDisplay.text);
			Assert.Equal(Language.Get("FULL"), display.rechargeTime.time.text);

			PlayLevel(0.4f);
			_TEMP_Progress.StartLevel(0);
			PlayerLoop.Step();
			Assert.Equal("3/5", display.energyDisplay.text);
			// A full bar has no timer, so the first spent life starts the 1800 s clock. The 1797
			// to 1799 range allows for the seconds that pass while the test runs.
			Assert.InRange(ProgressKit.Seconds(display.rechargeTime.time), 1797, 1799);

			// A full completion returns the life that was just started: 3 + 1 = 4.
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.1f);
			PlayerLoop.Step();
			Assert.Equal("4/5", display.energyDisplay.text);
		}

		[Fact]
		public void ALifeReturnsEvery1800Seconds_UpToFive_GateEnergyEveryDay()
		{
			ProgressKit.Launch();
			for (int i = 0; i < 4; i++)
				_TEMP_Progress.StartLevel(0);
			// Pausing saves the one life that is left.
			PlayerLoop.Pause(true);

			// Closed for 2000 s past the first recharge time: two lives back, 1600 s to the next.
			ProgressKit.Relaunch(() => ProgressKit.Edit(ProgressKit.MainSave, f =>
			{
				// Two thousand seconds past the recharge time give one life then and one more 1800
				// s later. That is 1 + 2 = 3 lives, with the next due in 1800 - 200 = 1600 s.
				f.SetDateTime("energy" + EnergySystem.rechargeKey, DateTime.UtcNow.AddSeconds(-2000));
				// No gate energy and its refill an hour away, so it reads as empty.
				f.SetInt("gateEnergy" + EnergySystem.energyKey, 0);
				f.SetDateTime("gateEnergy" + EnergySystem.rechargeKey, DateTime.UtcNow.AddHours(1));
			}));
			UIEnergyDisplay display = ProgressKit.TopBar().energyDisplay;
			PlayerLoop.Step();
			Assert.Equal("3/5", display.energyDisplay.text);
			Assert.InRange(ProgressKit.Seconds(display.rechargeTime.time), 1597, 1599);
			Assert.True(_TEMP_Progress.gateEnergy.energyEmpty);
			PlayerLoop.Pause(true);

			ProgressKit.Relaunch(() => ProgressKit.Edit(ProgressKit.MainSave, f =>
			{
				// Ten hours hold 20 recharges, but the count stops at five.
				f.SetDateTime("energy" + EnergySystem.rechargeKey, DateTime.UtcNow.AddHours(-10));
				// The gate refill time has passed, which restores one unit.
				f.SetDateTime("gateEnergy" + EnergySystem.rechargeKey, DateTime.UtcNow.AddSeconds(-1));
			}));
			display = ProgressKit.TopBar().energyDisplay;
			PlayerLoop.Step();
			Assert.Equal("5/5", display.energyDisplay.text);
			Assert.Equal(Language.Get("FULL"), display.rechargeTime.time.text);
			Assert.Equal(1, _TEMP_Progress.gateEnergy.energy);
		}

		[Fact]
		public void PopupRefill_FirstFree_ThenNineGold_WithoutGoldTheVideoAd_ButtonsHideWhenFull()
		{
			ProgressKit.Launch();
			UIEnergyPopup popup = ProgressKit.EnergyPopup();
			PlayerLoop.Step();
			// Five lost levels spend all five lives and give none back.
			for (int i = 0; i < 5; i++)
				PlayLevel(0.3f);

			popup.Show(false, "level_info_menu");
			PlayerLoop.Step();
			Assert.True(popup.visible);
			Assert.Equal(Language.Get("FREE"), popup.cost.text);
			Assert.True(popup.purchaseButton.activeSelf && popup.requestButton.activeSelf);
			Assert.Equal("0/5", popup.energyDisplay.energyDisplay.text);
			popup.Purchase();
			PlayerLoop.Step();
			Assert.False(popup.visible);
			Assert.Equal(5, energy.energy);
			// The free refill leaves the starting 50 gold alone.
			Assert.Equal(50, _TEMP_Progress.progress.gold.amount);

			popup.Show("top_bar");
			PlayerLoop.Step();
			// With full lives both the buy and request buttons are hidden.
			Assert.False(popup.purchaseButton.activeSelf || popup.requestButton.activeSelf);
			popup.Close();

			// Once the free refill is used the cost line asks for a video; the refill takes 9 gold.
			PlayLevel(0.3f);
			popup.Show("menu");
			PlayerLoop.Step();
			Assert.True(popup.purchaseButton.activeSelf && popup.requestButton.activeSelf);
			Assert.Equal("看视频领取", popup.cost.text);
			int spentEvents = GoldSpentEvents();
			popup.Purchase();
			Assert.Equal(5, energy.energy);
			// 50 - 9 = 41, and exactly one gold_spent event is recorded.
			Assert.Equal(41, _TEMP_Progress.progress.gold.amount);
			Assert.Equal(spentEvents + 1, GoldSpentEvents());

			// This leaves 41 - 33 = 8 gold, less than the 9 a refill costs.
			_TEMP_Progress.progress.gold.Spend(33);
			PlayLevel(0.3f);
			popup.Show("menu");
			popup.Purchase();
			// Lives and gold stay as they were; the purchase requests a video ad instead.
			Assert.Equal(4, energy.energy);
			Assert.Equal(8, _TEMP_Progress.progress.gold.amount);
			Assert.Contains(logs, l => l.Contains("showPosAds") && l.Contains("videomorechance"));
			// No gold was spent, so none is reported.
			Assert.Equal(spentEvents + 1, GoldSpentEvents());
			Assert.False(popup.visible);
		}

		// The stubbed Facebook layer reports a login, so the friend list opens at once.
		[Fact]
		public void PopupRequestsLivesFromFriends_NotifyMeSchedulesTheFullLivesReminderOnPause()
		{
			ProgressKit.Launch();
			UIEnergyPopup popup = ProgressKit.EnergyPopup();
			PlayerLoop.Step();
			_TEMP_Progress.StartLevel(0);
			_TEMP_Progress.StartLevel(0);
			popup.Show("menu");
			PlayerLoop.Step();
			// The reminder toggle starts switched on.
			Assert.True(popup.notifyFull.isOn);

			popup.RequestLives();
			PlayerLoop.Step();
			Assert.True(popup.requestLives.visible);

			popup.notifyFull.isOn = false;
			popup.OnNotifyFullClicked();
			PlayerLoop.Pause(true);
			// With the toggle off, pausing schedules no reminder.
			Assert.Null(SZ3Notifications.livesNotificationTime);

			PlayerLoop.Pause(false);
			popup.notifyFull.isOn = true;
			popup.OnNotifyFullClicked();
			PlayerLoop.Pause(true);
			// With three of five lives, the fourth comes at nextRecharge and the fifth 1800 s
			// later, when the bar is full.
			Assert.Equal(energy.nextRecharge.AddSeconds(1800), SZ3Notifications.livesNotificationTime);
		}
	}
}
