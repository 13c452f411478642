/*
 * Checks the custom events built by SZ3Analytics: each carries its own attributes and metrics
 * along with the shared player state, focus changes pause and resume the analytics session, and a
 * purchase's receipt goes to a Lambda validation function whose answer is stored on the event.
 * Events are read back from SocialKit.events. The Lambda client answers through a handler that the
 * test registers and then removes.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.Lambda;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using MiniJSON;
using UnityEngine;
using Xunit;

namespace Tests.Social
{
	public class AnalyticsTests : SocialTest
	{
		// The player state every event carries: gold, lives, level group, stars, login, level, device.
		static void AssertPlayerState(CustomEvent e, int gold, int lives, int stars, int level)
		{
			// Metrics come back as nullable doubles, so the expected ints become double? before
			// the comparison, while attributes are strings, including the login flag as "True".
			Assert.Equal(new double?[] { gold, lives, stars }, new[] { e.GetMetric("playerstate_currency"), e.GetMetric("playerstate_lives"), e.GetMetric("playerstate_stars") });
			Assert.Equal(new[] { "Default", "True", level.ToString(), SystemInfo.deviceUniqueIdentifier },
				new[] { e.GetAttribute("playerstate_group"), e.GetAttribute("playerstate_fblogin"), e.GetAttribute("playerstate_level"), e.GetAttribute("playerstate_id") });
		}

		[Fact]
		public void EachEventCarriesItsValuesAndThePlayerState()
		{
			// Level 1 won with three stars, then a life used and 9 gold spent.
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.3f);
			_TEMP_Progress.StartLevel(1);
			_TEMP_Progress.progress.gold.Spend(9);

			SZ3Analytics.FinishLevelEvent(true, 1, true, 1f, 1f, 0.9f, 1, 0, 42.5f, 7ul, 12, 1, 2);
			SZ3Analytics.GoldSpentEvent(9, 41, 1, 4, "gate_skip");
			SZ3Analytics.ThemeChosenEvent("Classic");
			SZ3Analytics.ZombiesKilledEvent(12); // Flurry only
			Assert.Equal(new[] { "played_level", "gold_spent", "theme_chosen" }, SocialKit.events.Select(e => e.EventType));
			foreach (CustomEvent e in SocialKit.events)
				AssertPlayerState(e, 41, 4, 3, 1);

			CustomEvent level = SocialKit.events[0];
			Assert.Equal(new[] { "1", "won", "true", "7", "12" },
				new[] { level.GetAttribute("level_id"), level.GetAttribute("level_result"), level.GetAttribute("level_foo_95"), level.GetAttribute("event_path"), level.GetAttribute("level_enemies_killed") });
			// The completion inputs 1 and 0.9 are reported as percentages, 100 and 90.
			Assert.Equal(new double?[] { 100, 90, 42.5, 12, 2 },
				new[] { level.GetMetric("level_completion"), level.GetMetric("level_unbiased_completion"), level.GetMetric("level_time"), level.GetMetric("level_enemies_killed"), level.GetMetric("level_attempts") });
			Assert.Equal(2.0, level.GetMetric("level_foo_95_factor").Value, 5);
			Assert.Equal((9.0, "gate_skip"), (SocialKit.events[1].GetMetric("item_cost").Value, SocialKit.events[1].GetAttribute("event_path")));
			Assert.Equal("Classic", SocialKit.events[2].GetAttribute("theme"));

			// The session pauses while the app is out of focus.
			MobileAnalyticsManager manager = MobileAnalyticsManager.GetOrCreateInstance(null, null, "YOUR_MOBILE_ANALYTICS_APP_ID");
			PlayerLoop.Focus(false);
			Assert.True(manager.SessionPaused);
			PlayerLoop.Focus(true);
			Assert.False(manager.SessionPaused);
		}

		// The receipt goes to the validation function; its answer is recorded with the purchase.
		[Fact]
		public void APurchaseIsValidatedThroughTheLambdaFunctionAndRecordedWithItsAnswer()
		{
			// Each payload the function receives is parsed from JSON and kept, so the test can
			// check what was sent.
			var payloads = new List<Dictionary<string, object>>();
			string answer = "{\"result\":\"success\"}";
			AmazonLambdaClient.RegisterHandler(SocialKit.Validate, p =>
			{
				payloads.Add((Dictionary<string, object>)Json.Deserialize(p));
				return answer;
			});

			SZ3Analytics.PurchaseEvent(240, "gold_2", 9.99m, "USD", "receipt-1", "signature-1", "T1", "top_bar");
			// Any answer other than the success JSON marks the second purchase FAILED.
			answer = "validation failed";
			SZ3Analytics.PurchaseEvent(20, "gold_0", 0.99m, "USD", "receipt-2", "signature-2", "T2", "top_bar");
			// With the handler removed, the third purchase adds no payload, so only two exist, and
			// its validation is recorded as UNKNOWN.
			AmazonLambdaClient.RegisterHandler(SocialKit.Validate, null);
			SZ3Analytics.PurchaseEvent(20, "gold_0", 0.99m, "USD", "receipt-3", "signature-3", "T3", "top_bar");

			// The store goes as "google", and the receipt, signature and transaction id are sent
			// under data, signature and transactionID.
			Assert.Equal(new object[] { "google", "receipt-1", "signature-1", "T1" },
				new[] { payloads[0]["store"], payloads[0]["data"], payloads[0]["signature"], payloads[0]["transactionID"] });
			Assert.Equal(2, payloads.Count);
			Assert.Equal(new[] { "SUCCESS", "FAILED", "UNKNOWN" }, SocialKit.events.Select(e => e.GetAttribute("iap_validation")));
			CustomEvent bought = SocialKit.events[0];
			Assert.Equal(new[] { "_monetization.purchase", "gold_2", "USD", "google", "T1", "top_bar" },
				new[] { bought.EventType, bought.GetAttribute("_product_id"), bought.GetAttribute("_currency"), bought.GetAttribute("_store"), bought.GetAttribute("_transaction_id"), bought.GetAttribute("event_path") });
			Assert.Equal(new double?[] { 240, 9.99 }, new[] { bought.GetMetric("_quantity"), bought.GetMetric("_item_price") });
			// No level was played in this test, so the purchase carries the starting state: 50
			// gold, 5 lives, no stars and level 0.
			AssertPlayerState(bought, 50, 5, 0, 0);
		}
	}
}
