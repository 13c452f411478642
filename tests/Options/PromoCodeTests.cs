/*
 * Checks the promo code flow. The Lambda function the game calls is answered by a handler that
 * records each payload and returns the test's answer. The reskin's static code is cleared before
 * and after each test, and its active-changed event is counted. Codes are fetched with GetCode and
 * shown through a popup built under an inactive root. The theme is switched by clicking a new
 * theme button each time, and the popup must open only with a code, the reskin theme on and level
 * 3 unlocked.
 */
using System.Collections.Generic;
using System.Reflection;
using Amazon.Lambda;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Options
{
	public class PromoCodeTests : GameTest
	{
		/// <summary>
		/// Every payload sent to the function, in order; the first test expects exactly one.
		/// </summary>
		readonly List<string> _payloads = new List<string>();
		/// <summary>
		/// What the stub handler returns; tests change it between fetches.
		/// </summary>
		string _answer;
		/// <summary>
		/// Counts active-changed events, so a repeat toggle to the same value can be seen to fire
		/// nothing.
		/// </summary>
		int _changes;

		// The fetched code is kept in a static: a fresh process has none.
		static void ForgetCode()
		{
			// Clearing the private static through reflection stops a code fetched in one test from
			// carrying into the next.
			typeof(DyingLightReskin).GetField("_currentCode", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		public PromoCodeTests()
		{
			ForgetCode();
			// Registered before StartUp.Services, so calls made from then on reach the stub.
			AmazonLambdaClient.RegisterHandler("DL_Promo_Code", payload => { _payloads.Add(payload); return _answer; });
			DyingLightReskin.onActiveChanged += OnActiveChanged;
			StartUp.Services();
		}

		public override void Dispose()
		{
			// Removes the stub and the event handler, so they do not run or count during later
			// tests.
			AmazonLambdaClient.RegisterHandler("DL_Promo_Code", null);
			DyingLightReskin.onActiveChanged -= OnActiveChanged;
			ForgetCode();
			base.Dispose();
		}

		void OnActiveChanged(bool active)
		{
			_changes++;
		}

		// The code popup and the dim behind it.
		static UIDyingLightCodePopup Popup()
		{
			GameObject root = OptionsKit.Root("DyingLightCode");
			UIDyingLightCodePopup popup = root.AddComponent<UIDyingLightCodePopup>();
			popup.code = OptionsKit.Add<Text>(root, "Code");
			// The dim is made on an inactive root of its own, so it is switched on by hand.
			popup.backgroundDim = OptionsKit.Root("Dim").AddComponent<TweenVisible>();
			popup.backgroundDim.gameObject.SetActive(true);
			root.SetActive(true);
			PlayerLoop.Step();
			return popup;
		}

		// The options' theme buttons: "Dying Light" and "Classic".
		static void Toggle(bool dyingLight)
		{
			UIDyingLightButton button = new GameObject("Theme").AddComponent<UIDyingLightButton>();
			button.dyingLightValue = dyingLight;
			// Each call makes a new button and clicks it once with the given value.
			button.OnPointerClick(null);
		}

		[Fact]
		public void TheFetchedCodeShowsWithTheThemeFromLevel3AndClosingMarksItSeen()
		{
			// The answer arrives as a quoted JSON string; the popup shows it without the quotes.
			_answer = "\"DL-4821\"";
			_TEMP_Progress.progress.UnlockToLevel(3);
			Toggle(true);
			DyingLightReskin.GetCode();
			Assert.Contains("dlcode", Assert.Single(_payloads));
			Assert.True(DyingLightReskin.shouldShowCodePopup);

			UIDyingLightCodePopup popup = Popup();
			popup.Show(null, 0f);
			Assert.Equal((true, true, "DL-4821"), (popup.visible, popup.backgroundDim.visible, popup.code.text));
			// Closing stores the shown code as the last one seen, which stops the same code from
			// asking to be shown.
			popup.Close();
			Assert.False(popup.visible || popup.backgroundDim.visible);
			Assert.Equal("DL-4821", PlayerPrefs.GetString(DyingLightReskin.previousShownCodeKey));
			Assert.False(DyingLightReskin.shouldShowCodePopup);

			// An empty answer keeps the code; a new one asks to be shown.
			_answer = "";
			// An empty answer leaves the current code unchanged.
			DyingLightReskin.GetCode();
			Assert.Equal("DL-4821", DyingLightReskin.currentCode);
			// A bare answer is taken as it is, and because it differs from the seen code it asks
			// to be shown again.
			_answer = "DL-9000";
			DyingLightReskin.GetCode();
			Assert.True(DyingLightReskin.shouldShowCodePopup);
			Assert.Equal("DL-9000", DyingLightReskin.currentCode);
		}

		[Fact]
		public void WithoutACodeTheThemeOrLevel3ThePopupStaysShut()
		{
			UIDyingLightCodePopup popup = Popup();
			bool Opens()
			{
				popup.Show(null, 0f);
				popup.visible = true;
				bool shown = popup.visible || popup.backgroundDim.visible || popup.code.text == "DL-4821";
				popup.visible = false;
				return shown;
			}

			// The function fails (nothing answers it): no code.
			AmazonLambdaClient.RegisterHandler("DL_Promo_Code", null);
			// With no handler the fetch fails, so level 3 and the theme alone do not open the
			// popup.
			_TEMP_Progress.progress.UnlockToLevel(3);
			Toggle(true);
			DyingLightReskin.GetCode();
			Assert.False(Opens());
			Assert.False(DyingLightReskin.shouldShowCodePopup);

			AmazonLambdaClient.RegisterHandler("DL_Promo_Code", payload => "DL-4821");
			DyingLightReskin.GetCode();
			// There is a code and level 3 is unlocked, but the classic theme keeps the popup shut.
			Toggle(false);
			Assert.False(Opens());
			Toggle(true);
			// The theme is back on but only level 2 is unlocked, so the popup stays shut until
			// level 3 is unlocked again.
			_TEMP_Progress.progress.UnlockToLevel(2);
			Assert.False(Opens());
			_TEMP_Progress.progress.UnlockToLevel(3);
			Assert.True(Opens());
		}

		[Fact]
		public void TheThemeToggleIsSavedAndSwapsInTheDyingLightAssets()
		{
			Toggle(true);
			// A second click with the same value fires no change event.
			Toggle(true);
			Assert.Equal(1, _changes);
			// With the reskin on, each loader maps the asset name to its _DL variant.
			Assert.Equal("Harran", ThemeSettings.LoadSettings("Theme_01").displayName);
			Assert.Same(Resources.Load("SpawnSettings/Zombies_01_DL"), ZombieCollection.LoadCollection("Zombies_01"));
			Assert.Equal("Biter", ZombieGoalSettings.LoadSettings("Zombie_01").displayName);
			Assert.Same(Resources.Load<Sprite>("GoalImages/Zombie_01_DL"), new GoalImage("Zombie_01").sprite);
			// No reskinned hero is shipped: the plain one stands in.
			Assert.Equal("Character_01_DL", Character.GetAppropriateCharacterName("Character_01"));
			Assert.Same(Resources.Load<Character>("Characters/Character_01"), Character.LoadCharacter("Character_01"));

			// A restart without quitting: the active flag comes back from saved prefs.
			PlayerLoop.Reset();
			PlayerLoop.ReloadPlayerPrefs();
			Assert.True(DyingLightReskin.isActive);
			Toggle(false);
			// Switching off fires the second change event, and the loaders go back to the plain
			// assets.
			Assert.Equal(2, _changes);
			// The plain theme, or the day's holiday theme.
			Assert.NotEqual("Harran", ThemeSettings.LoadSettings("Theme_01").displayName);
			Assert.Same(Resources.Load("SpawnSettings/Zombies_01"), ZombieCollection.LoadCollection("Zombies_01"));
			Assert.Equal("Zombie", ZombieGoalSettings.LoadSettings("Zombie_01").displayName);
			Assert.Same(Resources.Load<Sprite>("GoalImages/Zombie_01"), new GoalImage("Zombie_01").sprite);
		}
	}
}
