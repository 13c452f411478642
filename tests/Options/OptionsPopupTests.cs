using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Options
{
	// The holidays follow the real local date (Holidays reads DateTime.Now): what is seen is checked
	// against the day's holiday, and the Halloween-only parts run in the Halloween window.
	public class OptionsPopupTests : GameTest
	{
		// The title screen's options popup: contact rows, the spooky mode row and its toggle.
		static UIOptionsPopup Options()
		{
			GameObject title = new GameObject("title");
			GameObject go = OptionsKit.Add<RectTransform>(title, "options").gameObject;
			go.SetActive(false);
			UIOptionsPopup popup = go.AddComponent<UIOptionsPopup>();
			foreach (string row in new[] { "email", "contact", "version" })
				OptionsKit.Add<Text>(go, row);
			popup.backgroundDim = new GameObject("Dim").AddComponent<TweenVisible>();
			popup.spookyModeParent = OptionsKit.Add<RectTransform>(go, "spooky").gameObject;
			popup.spookyModeToggle = OptionsKit.Add<Toggle>(popup.spookyModeParent, "toggle");
			popup.spookyModeToggle.onValueChanged.AddListener(popup.ToggleSpookyMode);
			go.SetActive(true);
			PlayerLoop.Step();
			return popup;
		}

		// The game scene's spooky mode prompt and jump scare.
		static (UISpookyModePopup, UIJumpScare) Spooky()
		{
			GameObject root = OptionsKit.Root("game");
			UISpookyModePopup prompt = OptionsKit.Add<UISpookyModePopup>(root, "SpookyPrompt");
			prompt.background = OptionsKit.Add<TweenVisible>(root, "SpookyDim");
			UIJumpScare scare = OptionsKit.Add<UIJumpScare>(root, "JumpScare");
			scare.imagePath = "UI/Scare";
			scare.flickerObject = OptionsKit.Add<RectTransform>(scare.gameObject, "Flicker").gameObject;
			scare.happyHalloweenObject = OptionsKit.Add<RectTransform>(scare.gameObject, "HappyHalloween").gameObject;
			scare.scareImage = OptionsKit.Add<Image>(scare.gameObject, "Scare");
			scare.scream = scare.gameObject.AddComponent<AudioSource>();
			scare.scream.clip = Resources.Load<AudioClip>("Sounds/Scream");
			scare.partyHorn = OptionsKit.Add<AudioSource>(scare.gameObject, "Horn");
			root.SetActive(true);
			PlayerLoop.Step();
			return (prompt, scare);
		}

		// A later start: Services, saved progress, then the game's start again.
		static void LaterStart()
		{
			StartUp.Services();
			_TEMP_Progress.Save();
			PlayerLoop.Reset();
			StartUp.Services();
			Assert.False(_TEMP_Progress.firstLaunch);
		}

		[Fact]
		public void TheOptionsPopupHidesTheContactRowsAndOffersSpookyModeAtHalloweenAfterThePrompt()
		{
			UIOptionsPopup popup = Options();
			popup.Show(null, 0f);
			Assert.True(popup.visible && popup.backgroundDim.visible);
			foreach (string row in new[] { "email", "contact", "version" })
				Assert.False(popup.transform.Find(row).gameObject.activeSelf);
			Assert.False(popup.spookyModeParent.activeSelf);

			UIJumpScare.OnShowSpookyModePrompt();
			popup.Hide(null, 0f);
			Assert.False(popup.backgroundDim.visible);
			popup.Show(null, 0f);
			Assert.Equal(Holidays.isHalloween, popup.spookyModeParent.activeSelf);
			popup.spookyModeToggle.isOn = true;
			Assert.Equal(1, PlayerPrefs.GetInt(UIJumpScare.spookyModeKey));
			popup.Hide(null, 0f);
			popup.Show(null, 0f);
			Assert.Equal(Holidays.isHalloween, popup.spookyModeToggle.isOn);
		}

		[Fact]
		public void SpookyModeIsAskedOnceSavedAndScaresOnceWhenFireIsReleased()
		{
			LaterStart();
			var (prompt, scare) = Spooky();
			Assert.Equal(Holidays.isHalloween, prompt.visible);
			Assert.Equal(Holidays.isHalloween, scare != null);
			prompt.YesClicked();
			Assert.False(prompt.visible);
			Assert.Equal((1, 0), (PlayerPrefs.GetInt(UIJumpScare.spookyModeKey), PlayerPrefs.GetInt(UIJumpScare.showSpookyModePromptKey)));

			PlayerLoop.Reset();
			StartUp.Services();
			(prompt, scare) = Spooky();
			Assert.False(prompt.visible);
			if (!Holidays.isHalloween)
				return;

			// One shot left: the scare is sure; it waits for the release, then pauses the game.
			scare.HoldingFire(1);
			PlayerLoop.RunFrames(3);
			Assert.True(scare.preparingScare);
			Assert.False(scare.scareImage.gameObject.activeSelf);
			scare.ReleaseFire();
			PlayerLoop.Step();
			Assert.Equal(0f, Time.timeScale);
			Assert.True(scare.scareImage.gameObject.activeSelf && scare.scream.isPlaying);
			PlayerLoop.RunSeconds(6f);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(scare.flickerObject.activeSelf || UIJumpScare.spookyMode);
		}

		[Fact]
		public void TheDaysHolidayPicksItsThemeAndHats()
		{
			// The windows: Halloween from October 17 (exclusive) to the end of the 31st, Christmas from
			// December 4 to the end of the 25th, Easter a fixed March 13 to April 2 (both exclusive).
			DateTime now = DateTime.Now;
			Func<int, int, int, int, bool> within = (m0, d0, m1, d1) => now > new DateTime(now.Year, m0, d0) && now < new DateTime(now.Year, m1, d1);
			bool halloween = within(10, 17, 11, 1), christmas = within(12, 4, 12, 26), easter = within(3, 13, 4, 2);
			Assert.Equal((halloween, christmas, easter), (Holidays.isHalloween, Holidays.isChristmas, Holidays.isEaster));
			string holiday = halloween ? "Halloween" : christmas ? "Christmas" : easter ? "Easter" : null;
			Assert.Equal(holiday == null ? "Theme_01" : "Theme_" + holiday, ThemeSettings.GetAppropriateThemeName("Theme_01"));
			Assert.Equal(holiday ?? "Street", ThemeSettings.LoadSettings("Theme_01").displayName);

			// The zombie keeps the day's hat on its head and drops the others.
			GameObject level = OptionsKit.Root("level");
			Zombie zombie = UnityEngine.Object.Instantiate(Resources.Load<Zombie>("Zombies/Zombie_01"), level.transform);
			level.SetActive(true);
			PlayerLoop.Step();
			Transform head = zombie.transform.Find("Body/Head");
			Assert.Equal((halloween, christmas, easter), ((bool)head.Find("HalloweenHat"), (bool)head.Find("ChristmasHat"), (bool)head.Find("EasterHat")));
			Assert.Equal((halloween, christmas, easter), ((bool)zombie.halloweenHat, (bool)zombie.christmasHat, (bool)zombie.easterHat));
			if (halloween)
				Assert.True(zombie.halloweenHat.isKinematic && !zombie.halloweenHat.detectCollisions);
		}
	}
}
