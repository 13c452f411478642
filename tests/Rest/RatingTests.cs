/*
 * Drives the rating and feedback UI through the simulated player loop: the review-bribe popup and
 * its gold bonus, the survey's Continue button, radio-style rating buttons, the version and quit
 * buttons, and URL buttons. Each test builds its scene objects by hand with the shared helpers and
 * fills the fields the components read. It then advances the loop by frames or seconds before
 * asserting, because shown and hidden states only settle once the panel tweens finish. Outcomes
 * that leave the app, such as the store page, the email composer, the exit ad or a URL, are
 * checked by counting matching log lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Tap = Tests.Menu.MenuScene;

namespace Tests.Rest
{
	public class RatingTests : RestTest
	{
		/// <summary>
		/// Presses and releases Escape on separate frames, so code that polls the key sees one
		/// frame down and then one frame up; on Android the back key reaches Unity as Escape.
		/// </summary>
		static void PressBack()
		{
			PlayerLoop.SetKey(KeyCode.Escape, true);
			PlayerLoop.Step();
			PlayerLoop.SetKey(KeyCode.Escape, false);
			PlayerLoop.Step();
		}

		[Fact]
		public void TheReviewBribeOpensOnItsOfferAndPaysOncePerAppVersionPastLevelFour()
		{
			StartUp.Services();
			// The popup and its offer screen start hidden while the email and review screens start
			// shown, so the checks after ShowWithCloseCallback prove that opening resets it to the
			// offer alone.
			UIReviewBribe popup = Tweened<UIReviewBribe>(new GameObject("ReviewBribe"), false);
			popup.bribeScreen = Tweened<TweenVisible>(Child(popup, "Bribe"), false);
			popup.emailScreen = Tweened<TweenVisible>(Child(popup, "Email"), true);
			popup.reviewScreen = Tweened<TweenVisible>(Child(popup, "Review"), true);
			// Two frames let the hidden popup finish starting up, after which its GameObject is
			// inactive.
			PlayerLoop.RunFrames(2);
			Assert.False(popup.gameObject.activeSelf);

			// Each opening starts on the offer; reviewing, then emailing, closes it and calls back.
			int closed = 0;
			popup.ShowWithCloseCallback(() => closed++);
			PlayerLoop.RunSeconds(0.3f);
			Assert.True(popup.visible && popup.bribeScreen.visible);
			Assert.False(popup.emailScreen.visible || popup.reviewScreen.visible);
			// Reviewing logs the store page and closes the popup, and 0.3 s of tween time is
			// enough for it to become inactive.
			popup.ReviewApp();
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal(1, Logged("review page in Play Store"));
			Assert.Equal(1, closed);
			Assert.False(popup.gameObject.activeSelf);

			// The review screen is left visible before the second opening, to check that every
			// opening hides it and not just the first.
			popup.reviewScreen.visible = true;
			// This callback adds 10 while the first added 1, so a total of 11 shows that each ran
			// exactly once.
			popup.ShowWithCloseCallback(() => closed += 10);
			PlayerLoop.RunSeconds(0.3f);
			Assert.False(popup.reviewScreen.visible);
			popup.Email();
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal(1, Logged("email composer"));
			Assert.Equal(11, closed);

			// The bonus: nothing while the player stands at level 4 or before, 3 gold once past it.
			SZ3SavedProgressData progress = _TEMP_Progress.progress;
			// The gold is read before any unlock so the bonus is measured as a difference from
			// whatever the save held.
			int gold = progress.gold.amount;
			// Level 4 is the last position that pays nothing; at 5 the first call pays and returns
			// true, and a second call in the same run returns false.
			progress.UnlockToLevel(4);
			Assert.False(_TEMP_Progress.ReviewBribe());
			progress.UnlockToLevel(5);
			Assert.True(_TEMP_Progress.ReviewBribe());
			Assert.False(_TEMP_Progress.ReviewBribe());
			Assert.Equal(gold + 3, progress.gold.amount);

			// It was saved: a restart of the same version pays nothing more.
			PlayerLoop.Reset();
			// Restarting the services reloads from the save, so these checks show that both the
			// gold and the paid state were stored.
			StartUp.Services();
			Assert.Equal(gold + 3, _TEMP_Progress.progress.gold.amount);
			Assert.False(_TEMP_Progress.ReviewBribe());

			// A newer version installed over the save offers it again.
			PlayerLoop.Reset();
			ObfuscatedFile save = new ObfuscatedFile(_TEMP_Progress.saveFileName);
			// Writing 0.5 under the stored version key makes the save look as if it came from an
			// earlier install; after the reload the bonus pays again, 6 above the start.
			save.SetFloat(_TEMP_Progress.applicationVersionKey, 0.5f);
			save.Save();
			StartUp.Services();
			Assert.True(_TEMP_Progress.ReviewBribe());
			Assert.Equal(gold + 6, _TEMP_Progress.progress.gold.amount);
			NoFaults();
		}

		[Fact]
		public void TheSurveyContinueIsEnabledOnlyWhileARatingIsChosen()
		{
			StartUp.Services();
			UISurvey survey = Tweened<UISurvey>(new GameObject("Survey"), false);
			survey.ratingButtons = survey.gameObject.AddComponent<ToggleGroup>();
			// allowSwitchOff lets a second tap on the chosen toggle clear the rating, which the
			// repeated neutral tap below relies on.
			survey.ratingButtons.allowSwitchOff = true;
			survey.likeButton = Add<Toggle>(survey, "Like");
			survey.neutralButton = Add<Toggle>(survey, "Neutral");
			survey.dislikeButton = Add<Toggle>(survey, "Dislike");
			foreach (Toggle t in new[] { survey.likeButton, survey.neutralButton, survey.dislikeButton })
				t.group = survey.ratingButtons;
			survey.comment = Add<InputField>(survey, "Comment");
			survey.continueButton = Add<Button>(survey, "Continue");
			// Continue hides the survey, so a survey that stays visible after the tap shows that
			// the disabled button ignored it.
			survey.continueButton.onClick.AddListener(survey.Hide);
			survey.Show();
			PlayerLoop.RunSeconds(0.3f);

			// No rating: Continue is off and a tap on it does nothing.
			Assert.False(survey.continueButton.enabled);
			Tap.Tap(survey.continueButton);
			// A step follows each tap so the survey can refresh Continue from the toggles before
			// the check.
			PlayerLoop.Step();
			Assert.True(survey.visible);

			Tap.Tap(survey.likeButton);
			PlayerLoop.Step();
			Assert.True(survey.continueButton.enabled);
			// A tap on another toggle in the group turns like off but keeps a rating chosen, so
			// Continue stays enabled.
			Tap.Tap(survey.neutralButton);
			PlayerLoop.Step();
			Assert.False(survey.likeButton.isOn);
			Assert.True(survey.continueButton.enabled);
			Tap.Tap(survey.neutralButton); // the rating taken back
			PlayerLoop.Step();
			Assert.False(survey.continueButton.enabled);

			Tap.Tap(survey.dislikeButton);
			// The survey closes on Continue with dislike still on, so hiding it does not clear the
			// chosen rating.
			survey.comment.text = "too many zombies";
			PlayerLoop.Step();
			Tap.Tap(survey.continueButton);
			PlayerLoop.RunSeconds(0.3f);
			Assert.False(survey.gameObject.activeSelf);
			Assert.True(survey.dislikeButton.isOn);

			// The rating popup's choices are radio buttons: one selected at a time, shown by its icon.
			GameObject popup = new GameObject("RatingPopup");
			// The popup stays inactive until every button, rating and icon is set; right after it
			// is activated, each button shows its unselected icon.
			popup.SetActive(false);
			UIRadioButtonManager choices = popup.AddComponent<UIRadioButtonManager>();
			choices.buttons = new UIRadioButton[3];
			for (int i = 0; i < 3; i++)
			{
				UIRatingButton b = Add<UIRatingButton>(popup.transform, "Star" + (i + 1));
				b.rating = (i + 1).ToString();
				b.selectedIcon = Child(b, "On");
				b.unselectedIcon = Child(b, "Off");
				choices.buttons[i] = b;
			}
			popup.SetActive(true);
			Assert.True(choices.buttons[1].GetComponent<UIRatingButton>().unselectedIcon.activeSelf);
			// SendMessage calls each button's OnClick by name, and the second click moves the
			// selection from the second star to the third, whose rating is "3".
			choices.buttons[1].SendMessage("OnClick");
			choices.buttons[2].SendMessage("OnClick");
			Assert.Equal("3", ((UIRatingButton)choices.selectedButton).rating);
			Assert.False(((UIRatingButton)choices.buttons[1]).selectedIcon.activeSelf);
			Assert.True(((UIRatingButton)choices.buttons[2]).selectedIcon.activeSelf);
			NoFaults();
		}

		[Fact]
		public void TheVersionAndQuitButtonsDoWhatTheirCodeSays()
		{
			StartUp.Services();
			// English is selected so that the label text asserted below is fixed.
			Language.SwitchLanguage(LanguageCode.English);
			UIVersionButton version = new GameObject("Version").AddComponent<UIVersionButton>();
			version.versionText = Add<Text>(version, "Text");
			UIAndroidQuitButton quit = new GameObject("Quit").AddComponent<UIAndroidQuitButton>();
			PlayerLoop.Step();
			Assert.Equal("Version 1", version.versionText.text);

			// Ten taps each within a second of the last reach the hidden action; a pause starts over.
			for (int i = 0; i < 9; i++)
			{
				Tap.Tap(version);
				PlayerLoop.Step();
			}
			// A 1.1 s pause is longer than the one-second window, so the nine taps before it no
			// longer count.
			PlayerLoop.RunSeconds(1.1f);
			// These nine taps come half a second apart, inside the window, so the hidden action is
			// logged only on the tenth tap that follows.
			for (int i = 0; i < 9; i++)
			{
				Tap.Tap(version);
				PlayerLoop.RunSeconds(0.5f);
			}
			Assert.Equal(0, Logged("UIVersionButton  OnPointerClick email"));
			Tap.Tap(version);
			Assert.Equal(1, Logged("UIVersionButton  OnPointerClick email"));

			// The back button does what a tap on quit does: the native exit ad; gone, it hears nothing.
			PressBack();
			// The back press before it and this tap each make one exit-ad call, bringing the count
			// to two.
			quit.OnClick();
			Assert.Equal(2, Logged("showPosAds(intervalexitgame"));
			// Destroy takes effect at the end of the frame, so a step runs before the next back
			// press, which then logs nothing.
			Object.Destroy(quit.gameObject);
			PlayerLoop.Step();
			PressBack();
			Assert.Equal(2, Logged("showPosAds(intervalexitgame"));
			NoFaults();
		}

		[Fact]
		public void EachUrlButtonOpensItsOwnUrl()
		{
			string[] urls = { "https://example.com/help", "https://example.com/privacy" };
			foreach (string url in urls)
			{
				UIURLButton button = new GameObject("Url").AddComponent<UIURLButton>();
				button.url = url;
				Tap.Tap(button);
			}

			// Each button has its own address and is tapped once, and the log lines that open URLs
			// must match them in the same order.
			Assert.Equal(urls.Select(u => "Application.OpenURL: " + u), logs.Where(l => l.StartsWith("Application.OpenURL: ")));
		}
	}
}
