using System.Collections.Generic;
using Heyzap;
using UnityEngine;
using Xunit;

namespace Tests.Store
{
	public class AdsTests : StoreTest
	{
		// The ad SDK reporting that a shown ad's sound starts or ends (the stand-in sends no sound states).
		class AdSound : SZ3Ads
		{
			public static void Report(string state) { AdListener(state, "RestartLevel"); }
		}

		[Fact]
		public void InterstitialsComeEverySecondSceneChangeNotOnFirstStart_PausedAndMutedWhileShown()
		{
			PlayerLoop.Step();
			foreach (string tag in new[] { "StartUp", "NextLevel", "RestartLevel" })
				HZInterstitialAd.MakeAvailableForTesting(tag);
			SZ3Ads.Startup(); // the first start ever
			PlayerLoop.Step();
			Assert.DoesNotContain("Heyzap: show StartUp", log);
			SZ3Ads.Startup();
			PlayerLoop.Step();
			Assert.Contains("Heyzap: show StartUp", log);

			// Second scene change: the ad shows, time stops and the game's sound is off until it closes.
			var sound = new List<bool>();
			System.Action<bool> onSound = sound.Add;
			SZ3Ads.onGameSoundToggled += onSound;
			AudioListener.volume = 0.8f;
			Assert.False(SZ3Ads.NextLevel());
			Assert.True(SZ3Ads.RestartLevel());
			Assert.Equal(0f, Time.timeScale);
			AdSound.Report("audio_starting");
			Assert.Equal(0f, AudioListener.volume);
			PlayerLoop.Step(); // shown and closed
			AdSound.Report("audio_finished");
			SZ3Ads.onGameSoundToggled -= onSound;
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0.8f, AudioListener.volume);
			Assert.Equal(new[] { false, true }, sound);
			AudioListener.volume = 1f;

			// Third and fourth: the fourth is due, but the stand-in has no ad left, so play goes on.
			Assert.False(SZ3Ads.RestartLevel());
			Assert.False(SZ3Ads.ReturnToMenu());
			PlayerLoop.Step();
			Assert.Equal(1f, Time.timeScale);
			Assert.DoesNotContain("Heyzap: show MainMenu", log);
			// A due ad shows at the next change that has one.
			Assert.True(SZ3Ads.NextLevel());
			PlayerLoop.Step();
			Assert.Equal(1f, Time.timeScale);
		}
	}
}
