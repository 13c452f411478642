/*
 * Signing in merges the player's progress with a cloud dataset that the tests fill through Server,
 * as if another device had written it. Each test checks what the merge keeps, what the sync
 * overlay shows and when it hides, and that scores stay readable text when the current culture
 * uses a comma as its decimal separator. The last test times the sync icon: it pulses while shown
 * and hides itself after a timeout.
 */
using System.Collections.Generic;
using System.Globalization;
using Amazon.CognitoSync.SyncManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
	public class CloudSaveTests : SocialTest
	{
		/// <summary>
		/// Shorthand for the saved progress that the sync reads from and writes into.
		/// </summary>
		static SZ3SavedProgressData progress { get { return _TEMP_Progress.progress; } }

		// What another device of the player's left in the cloud copy of the progress.
		static void Server(string key, string value)
		{
			// Only the server copy of the dataset changes here; the local progress stays as it is
			// until a sync.
			Dataset.SetServerValueForTesting(SZ3SavedProgressData.fileName, key, value);
		}

		// The persistent sync overlay: "syncing" panel, background dim and the conflict window with
		// its two saves.
		static UISyncDisplay SyncDisplay()
		{
			GameObject root = SocialKit.Root("SyncDisplay");
			UISyncDisplay display = root.AddComponent<UISyncDisplay>();
			display.syncDisplay = SocialKit.Tweened<TweenVisible>(root, "Syncing");
			display.backgroundDim = SocialKit.Tweened<TweenVisible>(root, "Dim");
			UIConflictWindow window = display.conflictWindow = SocialKit.Tweened<UIConflictWindow>(root, "Conflict");
			// The conflict window dims the screen through the same panel that the overlay uses.
			window.backgroundDim = display.backgroundDim;
			window.remoteData = SaveView(window, "Remote");
			window.localData = SaveView(window, "Local");
			root.SetActive(true);
			// Runs one frame so that the freshly activated overlay has finished starting up before
			// the test acts.
			PlayerLoop.Step();
			return display;
		}

		/// <summary>
		/// Builds one side of the conflict window; the window fills its level and gold texts from
		/// one of the two saves.
		/// </summary>
		static UISZ3ProgressData SaveView(UIConflictWindow window, string name)
		{
			UISZ3ProgressData view = SocialKit.Add<UISZ3ProgressData>(window.gameObject, name);
			view.conflictWindow = window;
			view.levelIndex = SocialKit.Add<Text>(view.gameObject, "Level");
			view.gold = SocialKit.Add<Text>(view.gameObject, "Gold");
			return view;
		}

		[Fact]
		public void SigningInSyncsTheProgressAndAClearWinnerIsTakenWithoutAsking()
		{
			UISyncDisplay display = SyncDisplay();
			var synced = new List<bool>();
			// Each sync reports its outcome through this handler, so the list records one entry
			// per sync.
			progress.onSyncSuccess += synced.Add;
			// The other device is further on (level 3), richer, and has a daily level score.
			Server("currentLevel", "2");
			Server("gold_amount", "80");
			Server("levelScore_101", "1.2");

			// Not signed in: spending syncs nothing.
			progress.gold.Spend(1);
			// Nobody is signed in yet, so the spend stays local.
			Assert.False(progress.hasBeenSynced);

			SocialKit.SignIn("me");
			// Signing in syncs exactly once, and that sync reports success.
			Assert.Equal(new[] { true }, synced);
			Assert.Equal((2, 80), (progress.currentLevel, progress.gold.amount));
			// The value stored under levelScore_101 lands on the first single level.
			Assert.Equal(1.2f, _TEMP_Progress.levelsDirectory.singleLevels[0].score);
			Assert.False(display.conflictWindow.visible);
			// Half a second covers the overlay's hide tween; after it the overlay's root is
			// switched off.
			PlayerLoop.RunSeconds(0.5f);
			Assert.False(display.gameObject.activeSelf);
		}

		[Fact]
		public void ScoresSyncTheSameUnderACommaDecimalSeparator()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// The culture is swapped for this test only, and finally puts it back so that later
			// tests parse numbers as before.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				// The other device wrote its score with a period.
				Server("levelScore_101", "1.2");
				SocialKit.SignIn("me");
				Assert.Equal(1.2f, _TEMP_Progress.levelsDirectory.singleLevels[0].score);
				// The gift causes another sync, which writes the score back to the dataset.
				progress.gold.Give(1);
				// The score is written back with a period, exactly as the other device wrote it.
				Assert.Equal("1.2", GRCognito.OpenOrCreateDataset(SZ3SavedProgressData.fileName).Get("levelScore_101"));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ProgressAheadOnBothSidesOpensTheConflictWindowAndTheChosenSaveIsKept()
		{
			UISyncDisplay display = SyncDisplay();
			UIConflictWindow window = display.conflictWindow;
			int conflicts = 0;
			progress.onSyncConflict += c => conflicts++;
			// The other device is further on (level 3) but has spent its gold down to 20.
			Server("currentLevel", "2");
			Server("gold_amount", "20");

			SocialKit.SignIn("me");
			// Gives the conflict window time to finish scaling in.
			PlayerLoop.RunSeconds(0.5f);
			Assert.Equal(1, conflicts);
			Assert.True(window.visible && display.gameObject.activeSelf);
			// While the player chooses, the "syncing" panel stays hidden.
			Assert.False(display.syncDisplay.visible);
			// The window shows level index + 1: remote index 2 appears as "3" and local index 0 as
			// "1".
			Assert.Equal(new[] { "3", "20", "1", "50" },
				new[] { window.remoteData.levelIndex.text, window.remoteData.gold.text, window.localData.levelIndex.text, window.localData.gold.text });
			// Until the player chooses, the local save stays untouched.
			Assert.Equal((0, 50), (progress.currentLevel, progress.gold.amount));

			window.remoteData.Choose();
			PlayerLoop.RunSeconds(0.5f);
			Assert.Equal((2, 20), (progress.currentLevel, progress.gold.amount));
			Assert.False(window.visible || display.gameObject.activeSelf);

			// Resolved: the next change syncs without asking.
			progress.gold.Give(5);
			Assert.Equal(1, conflicts);
			Assert.Equal(25, progress.gold.amount);
		}

		[Fact]
		public void TheSyncIconPulsesThenHidesAfterItsTimeOut()
		{
			GameObject root = SocialKit.Root("Hud");
			UISyncIcon icon = SocialKit.Tweened<UISyncIcon>(root, "SyncIcon");
			icon.syncSymbol = SocialKit.Add<RectTransform>(icon.gameObject, "Symbol");
			icon.syncRotationSymbol = SocialKit.Add<RectTransform>(icon.gameObject, "Arrows");
			icon.minSyncScale = new Vector3(0.5f, 0.5f, 1f);
			root.SetActive(true);

			icon.Show();
			// At 14.5 s the icon is still shown, and its symbol pulses between minSyncScale.x
			// (0.5) and 1.
			PlayerLoop.RunSeconds(14.5f);
			Assert.True(icon.visible);
			Assert.InRange(icon.syncSymbol.localScale.x, 0.5f, 1f);
			// By 15.5 s the timeout has hidden the icon; another 0.5 s lets the hide tween end
			// before the object is switched off.
			PlayerLoop.RunSeconds(1f);
			Assert.False(icon.visible);
			PlayerLoop.RunSeconds(0.5f);
			Assert.False(icon.gameObject.activeSelf);
		}
	}
}
