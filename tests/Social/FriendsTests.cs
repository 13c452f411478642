/*
 * Ranks the player's best scores against the default friends and against friends whose rows sit in
 * a DynamoDB score table, and checks how those rows are read and written. Score lists are built
 * under inactive roots, and Rows reduces each list to "rank. name score" strings. The table test
 * seeds rows with SavedScores, then signs in so that the rows are merged into local levels and
 * into SZ3Dynamo.scores. The last test covers the text format that the converter stores scores in.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
	public class FriendsTests : SocialTest
	{
		/// <summary>
		/// Shorthand for the main levels; singles holds the single levels.
		/// </summary>
		static LevelInfo[] levels { get { return _TEMP_Progress.levelsDirectory.levels; } }
		static LevelInfo[] singles { get { return _TEMP_Progress.levelsDirectory.singleLevels; } }

		// Scores as another device of the player's (or a friend's game) saved them.
		class SavedScores : SZ3PlayerScores
		{
			public SavedScores(string playerId, Dictionary<int, float> s)
			{
				id = playerId;
				version = 1f;
				levelScores = s;
			}
		}

		static UIScoreList ScoreList(GameObject root)
		{
			UIScoreList list = SocialKit.List<UIScoreList>(root, "Scores", row =>
			{
				UIScoreListElement e = row.AddComponent<UIScoreListElement>();
				e.userImage = SocialKit.Add<Image>(row, "Image");
				e.userName = SocialKit.Add<Text>(row, "Name");
				e.score = SocialKit.Add<Text>(row, "Score");
			});
			list.noFriendsMessage = SocialKit.Add<Text>(root, "NoFriends").gameObject;
			return list;
		}

		/// <summary>
		/// Each row is rendered as "rank. name score", where rank is written together with the
		/// name.
		/// </summary>
		static string[] Rows(UIScoreList list)
		{
			return list.GetComponentsInChildren<UIScoreListElement>().Select(r => r.userName.text + " " + r.score.text).ToArray();
		}

		/// <summary>
		/// Returns a row only if LoadAsync runs its callback before it returns; otherwise found is
		/// still null.
		/// </summary>
		static SZ3PlayerScores Load(DynamoDBContext table, string id)
		{
			SZ3PlayerScores found = null;
			table.LoadAsync<SZ3PlayerScores>(id, r => found = r.Result);
			return found;
		}

		[Fact]
		public void ThePlayerIsRankedWithTheDefaultFriendsOnEachLevel()
		{
			// The last argument is the score, which the list shows times 1000: 1.2 becomes "1200".
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.2f);
			_TEMP_Progress.FinishLevel(1, 2, 1f, 1f, 1.05f);
			GameObject root = SocialKit.Root("LevelInfo");
			UIScoreList scores = ScoreList(root);
			UIStarsList stars = SocialKit.List<UIStarsList>(root, "Stars", row =>
			{
				UIStarListElement e = row.AddComponent<UIStarListElement>();
				e.userImage = SocialKit.Add<Image>(row, "Image");
				e.userName = SocialKit.Add<Text>(row, "Name");
				e.stars = SocialKit.Add<Text>(row, "Stars");
			});
			UIMapFriend marker = SocialKit.Add<UIMapFriend>(root, "Marker");
			marker.userImage = SocialKit.Add<Image>(marker.gameObject, "Image");
			root.SetActive(true);
			PlayerLoop.Step();

			scores.SetLevel(levels[0]);
			// Ranked highest first: Zed 1250, then the player's 1200, then Bob 1100 and Rita 1000.
			Assert.Equal(new[] { "1. Zed 1250", "2. Me 1200", "3. Bob 1100", "4. Rita 1000" }, Rows(scores));
			// The player's row, second here, uses the Friends/User picture.
			Assert.Same(Resources.Load<Sprite>("Friends/User"), scores.GetComponentsInChildren<UIScoreListElement>()[1].userImage.sprite);
			scores.SetLevel(levels[1]);
			Assert.Equal(new[] { "1. Zed 1250", "2. Bob 1100", "3. Me 1050", "4. Rita 1000" }, Rows(scores));
			// Not played yet: only the friends are listed.
			scores.SetLevel(levels[2]);
			PlayerLoop.Step();
			Assert.Equal(new[] { "1. Zed 1250", "2. Bob 1100", "3. Rita 1000" }, Rows(scores));
			// Friends are listed, so the "no friends" message stays off.
			Assert.False(scores.noFriendsMessage.activeSelf);

			// Stars: two on level 1, one on level 2; the default friends have no star count.
			stars.Refresh();
			// The default friends have no stars, so only the player's row is listed; its "3" is
			// the total of both finished levels.
			UIStarListElement me = Assert.Single(stars.GetComponentsInChildren<UIStarListElement>());
			Assert.Equal(("1. Me", "3"), (me.userName.text, me.stars.text));

			// Index 0 is the local user, so index 1 is the first default friend.
			marker.Initialize(SZ3Friends.friends[1]);
			Assert.Same(Resources.Load<Sprite>("Friends/Rita"), marker.userImage.sprite);
		}

		[Fact]
		public void SignedInTheScoresTableGivesBackTheOtherDevicesScoresAndTakesANewBest()
		{
			var table = new DynamoDBContext(new AmazonDynamoDBClient(GRCognito.credentials, RegionEndpoint.USEast1));
			// The player's other device, a friend saved by level index and one by the older level ids.
			table.SaveAsync<SZ3PlayerScores>(new SavedScores("me", new Dictionary<int, float> { { 1000000, 0f }, { 1, 1.3f } }), null);
			table.SaveAsync<SZ3PlayerScores>(new SavedScores("f1", new Dictionary<int, float> { { 1000000, 0f }, { 0, 1.15f }, { 10101, 1.2f } }), null);
			table.SaveAsync<SZ3PlayerScores>(new SavedScores("f2", new Dictionary<int, float> { { 1, 1.1f }, { 101, 1.25f } }), null);
			// What the Facebook layer would deliver: the player's user and friends (f3 never played).
			SZ3Friends.user.UpdateUser(new SZ3FacebookUser("me"));
			SZ3Facebook.facebookFriends.AddRange(new[] { new SZ3FacebookUser("f1"), new SZ3FacebookUser("f2"), new SZ3FacebookUser("f3") });
			GameObject root = SocialKit.Root("LevelInfo");
			UIScoreList scores = ScoreList(root);
			root.SetActive(true);
			PlayerLoop.Step();
			scores.SetLevel(levels[1]);

			// Not signed in: a new best stays on the device.
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.2f);
			// Before sign-in, the best score of 1.2 is not written to the player's row.
			Assert.False(Load(table, "me").levelScores.ContainsKey(0));

			SocialKit.SignIn("me");
			// The 1.3 from the other device is taken for the level that this device had not
			// played.
			Assert.Equal(1.3f, levels[1].score);
			Assert.Equal("1. Me 1300", Rows(scores)[0]);
			// f3 has no row in the table, so it gets no scores entry.
			Assert.Equal(new[] { "f1", "f2", "me" }, SZ3Dynamo.scores.Keys.OrderBy(k => k));
			Assert.Equal((1.15f, 1.2f), (SZ3Dynamo.scores["f1"][levels[0]], SZ3Dynamo.scores["f1"][singles[0]]));
			Assert.Equal((1.1f, 1.25f), (SZ3Dynamo.scores["f2"][levels[0]], SZ3Dynamo.scores["f2"][singles[0]]));

			// Signed in: a better replay goes to the table at once (unplayed levels are kept as 0).
			_TEMP_Progress.FinishLevel(0, 1, 1f, 1f, 1.22f);
			// The replay's 1.22 beats 1.2 and is saved; the filter drops the zero entries,
			// including 1000000.
			Assert.Equal(new Dictionary<int, float> { { 0, 1.22f }, { 1, 1.3f } }, Load(table, "me").levelScores.Where(s => s.Value > 0f).ToDictionary(s => s.Key, s => s.Value));
		}

		[Fact]
		public void FriendsScoresArrivingBeforeTheFacebookUserAreRanked()
		{
			// Signed in with a friend, before the Facebook layer has delivered the player's own user.
			int refreshed = 0;
			SZ3Friends.onFriendsScoresRefreshed += () => refreshed++;
			SZ3Facebook.facebookFriends.Add(new SZ3FacebookUser("f1"));
			SocialKit.SignIn("me");
			// The friends' scores are ranked once, even though the player's own Facebook user
			// never arrived.
			Assert.Equal(1, refreshed);
		}

		[Fact]
		public void TheScoresConverterSkipsMalformedPairs()
		{
			var converter = new DictionaryTypeConverter();
			// Pairs are split on commas and then on the colon: "junk" has no colon and "1:2:3" has
			// three parts, so both are dropped.
			var read = (Dictionary<int, float>)converter.FromEntry(new Primitive { Value = "1000000:0,0:1.5,junk,1:2:3,10101:1.25" });
			Assert.Equal(new Dictionary<int, float> { { 1000000, 0f }, { 0, 1.5f }, { 10101, 1.25f } }, read);
			// Empty text reads as null, not as an empty dictionary.
			Assert.Null(converter.FromEntry(new Primitive { Value = "" }));
			// Writes key:value pairs in dictionary order, joined by commas.
			Assert.Equal("0:1.5,10101:1.25", ((Primitive)converter.ToEntry(new Dictionary<int, float> { { 0, 1.5f }, { 10101, 1.25f } })).Value);

			// A device whose decimal separator is a comma writes and reads the same text.
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				// Under de-DE the text still uses periods, so both devices write and read the same
				// string.
				Assert.Equal("0:1.5,10101:1.25", ((Primitive)converter.ToEntry(new Dictionary<int, float> { { 0, 1.5f }, { 10101, 1.25f } })).Value);
				Assert.Equal(new Dictionary<int, float> { { 0, 1.5f }, { 10101, 1.25f } }, converter.FromEntry(new Primitive { Value = "0:1.5,10101:1.25" }));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
