/*
 * Tests the loot crate, punch card and churn reward popups on top of StoreTest, which starts the
 * services before each test and fails the test on any logged fault. Each test builds the
 * persistent UI with StoreKit.Persistent and steps one frame so its components start. It then
 * drives the popups and checks the gold balance, the saved progress files and PlayerPrefs.
 */
using System;
using System.Reflection;
using System.Threading;
using Heyzap;
using UnityEngine;
using Xunit;

namespace Tests.Store
{
	public class RewardTests : StoreTest
	{
		[Fact]
		public void CrateDropsStayOff_AStoredCrateShowsItsButtonAndPopupUntilItExpires()
		{
			// Through the ?? chain, a crate from any of the three drop methods, in any of the five
			// rounds, fails the assertion.
			for (int i = 0; i < 5; i++)
				Assert.Null(LootCrateManager.DropLevelWinCrate() ?? LootCrateManager.DropChallengeWinCrate() ?? LootCrateManager.DropLevelLoseCrate());
			Assert.False(PlayerPrefs.HasKey(LootCrateManager.cratePointsKey));

			// A crate an earlier run stored, expiring within three seconds. The manager reads it once per
			// process (static constructor), so it is handed over as that start would.
			DateTime stored = DateTime.Parse(DateTime.UtcNow.AddSeconds(3).ToString());
			// The ToString and Parse round trip drops the fraction of a second, as a time written
			// out as text and read back would. The private static field is set by reflection.
			typeof(LootCrateManager).GetField("_currentCrate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new LootCrate(SZ3IAP.lootCrate, stored));
			UIPersistentElements p = StoreKit.Persistent();
			// One frame lets the crate button see the current crate and show itself.
			PlayerLoop.Step();
			LootCrate crate = LootCrateManager.currentCrate;
			Assert.Same(SZ3IAP.lootCrate, crate.item);
			Assert.True(p.lootCrateButton.gameObject.activeSelf);

			p.lootCrateButton.OnPointerClick(null);
			PlayerLoop.Step();
			UILootCratePopup popup = p.cratePopup;
			Assert.True(popup.visible && popup.background.visible);
			Assert.Equal("30", popup.amount.text);
			Assert.Equal("Open - $0.99", popup.price.text);
			Assert.True(popup.purchaseButton.activeSelf);
			// The expiry was set three seconds ahead, less the dropped fraction and the time
			// already passed, so 1 to 3 seconds remain.
			Assert.Matches("^Expires in: 00:0[1-3]$", popup.crateTime.time.text);

			// Expiry follows the wall clock rather than game time, so the test sleeps until the
			// expiry has strictly passed.
			while (DateTime.UtcNow <= crate.expirationTime)
				Thread.Sleep(20);
			PlayerLoop.Step();
			Assert.False(popup.visible || popup.background.visible);
			Assert.False(p.lootCrateButton.gameObject.activeSelf);
			Assert.Null(LootCrateManager.currentCrate);
		}

		[Fact]
		public void ACardClaimPlaysAVideoThenPaysAndSavesTheStampOnce()
		{
			UIPersistentElements p = StoreKit.Persistent();
			PlayerLoop.Step();
			UIPunchCard card = p.punchCard;
			UIPunchCardButton button = p.punchCardButton;
			// ClearVendors cleared the video switch at launch, so a video is made available before
			// Show for the card to offer a claim.
			HZIncentivizedAd.MakeAvailableForTesting();
			card.Show();
			PlayerLoop.Step();
			Assert.True(card.claimButton.activeSelf);
			Assert.False(card.unavailableText.activeSelf || card.waitText.activeSelf);
			Assert.Equal("Claim", card.refreshTime.time.text);
			// The next reward to claim is outlined white and the later ones grey.
			Assert.Equal(Color.white, card.rewards[0].outline.color);
			Assert.Equal(Color.grey, card.rewards[1].outline.color);
			Assert.False(card.rewards[0].stamp.gameObject.activeSelf);
			Assert.True(button.highlight.highlighted);
			Assert.Equal("Claim", button.refreshTime.time.text);

			// The claim switches to the claiming text at once, but gold is paid only when the
			// video ends on the next step.
			card.CollectReward();
			Assert.True(card.claimingText.activeSelf);
			Assert.False(card.claimButton.activeSelf);
			Assert.Equal(50, gold.amount);
			PlayerLoop.Step(); // the video plays to its end
			Assert.Equal(51, gold.amount);
			Assert.False(card.visible);
			// The stamp count of 1 and the balance of 51 are read back from their save files,
			// which shows both were written.
			Assert.Equal(1, new ObfuscatedFile(_TEMP_Progress.saveFileName).GetInt("punchCard" + PunchCard.progressKey, 0));
			Assert.Equal(51, new ObfuscatedFile(SZ3SavedProgressData.fileName).GetInt(SZ3ProgressData.goldKey + Currency.amountKey, 0));

			// The card shows the stamp and the hour until the next one; nothing more is paid.
			PlayerLoop.RunFrames(5);
			Assert.Equal(51, gold.amount);
			Assert.True(card.rewards[0].stamp.gameObject.activeSelf);
			Assert.Equal(Color.white, card.rewards[1].outline.color);
			// The countdown moves to the second slot, which Persistent placed at x = 100.
			Assert.Equal(card.rewards[1].transform.position, card.timeParent.position);
			// About an hour to wait, less the seconds already gone, so the text reads 59:5x.
			Assert.StartsWith("Next reward in" + Environment.NewLine + "59:5", card.refreshTime.time.text);
			Assert.StartsWith("59:5", button.refreshTime.time.text);
			Assert.False(button.highlight.highlighted);
		}

		[Fact]
		public void AClaimWithNoVideoShowsUnavailableAndPaysNothing()
		{
			UIPersistentElements p = StoreKit.Persistent();
			PlayerLoop.Step();
			UIPunchCard card = p.punchCard;
			card.Show();
			PlayerLoop.Step();
			Assert.True(card.unavailableText.activeSelf);
			Assert.False(card.claimButton.activeSelf);
			Assert.Equal("", card.refreshTime.time.text);
			Assert.False(p.punchCardButton.highlight.highlighted);
			Assert.Equal("None", p.punchCardButton.refreshTime.time.text);

			card.CollectReward();
			PlayerLoop.RunFrames(3);
			Assert.Equal(50, gold.amount);
			// Progress stays at 0 and the reward stays available, so the claim can be made again
			// later.
			Assert.Equal(0, _TEMP_Progress.punchCard.progress);
			Assert.True(_TEMP_Progress.punchCard.rewardAvailable);
			Assert.False(card.visible);
		}

		[Fact]
		public void ChurnRewardIsOffByItsFlag_ShownDirectlyItsCloseGivesTheNamedGoldOnce()
		{
			UIPersistentElements p = StoreKit.Persistent();
			PlayerLoop.Step();
			// With a balance of 50 the gift call pays nothing.
			Assert.Equal(0, ChurnReward.GiveReward());

			// With 2 gold left the gift is 8 (10 less the balance, at least 6).
			gold.Spend(48);
			UIChurnReward churn = p.churnReward;
			// The amount is passed in directly rather than computed.
			churn.Show(8);
			Assert.True(churn.visible && churn.backgroundDim.visible);
			Assert.Equal("x8", churn.amount.text);
			Assert.Equal("Welcome back! You have killed" + Environment.NewLine + "0 zombies so far.", churn.excuse.text);

			churn.Close();
			PlayerLoop.RunFrames(3);
			// 2 left after the spend, plus the gift of 8, makes 10.
			Assert.Equal(10, gold.amount);
			Assert.False(churn.visible || churn.backgroundDim.visible);
			DateTime next = DateTime.Parse(PlayerPrefs.GetString(ChurnReward.nextRewardTimeKey, ""));
			// The next gift time stored in PlayerPrefs is 30 days after the close, and the lower
			// bound leaves room for the time the test took since then.
			Assert.InRange((next - DateTime.UtcNow).TotalDays, 29.99, 30.0);
		}
	}
}
