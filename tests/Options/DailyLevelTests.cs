/*
 * Checks the daily level pick from end to end. Each test points the manager at its save file and
 * asks it to pick, then reads the picks and the next change time back from that file. A menu
 * button and the popup are built under inactive roots and stepped through the player loop to check
 * what they draw. Reflection reaches the manager's private static save file and change time, so a
 * test can reset the one and move the other into the past to pass midnight without waiting. Each
 * test calls StartUp.Services and edits the single levels' scores or list before Start, so the
 * pick sees those edits.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Options
{
	public class DailyLevelTests : GameTest
	{
		/// <summary>
		/// Matches both public and non-public statics, so the reflected field and property are
		/// found whatever their access.
		/// </summary>
		const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

		// DailyLevelManager opens its save file once per process: point it at this test's data folder
		// as the game's start would, then pick.
		internal static void Start()
		{
			// A new save file object replaces the one an earlier test in this process left in the
			// static field; the refresh then picks against it.
			typeof(DailyLevelManager).GetField("_saveFile", Static).SetValue(null, new ObfuscatedFile(DailyLevelManager.fileName));
			DailyLevelManager.RefreshDailyLevels(true);
		}

		// The local clock passes the change time.
		static void PassMidnight()
		{
			// One second before now means the next player loop step finds the change time already
			// passed and picks again.
			typeof(DailyLevelManager).GetProperty("changeTime", Static).SetValue(null, DateTime.Now.AddSeconds(-1));
		}

		// The picks a later start reads back.
		static int[] Saved()
		{
			// Reads through a new file object, so the values come from what was saved rather than
			// the manager's array. Keys are the prefix plus slot 0 to 2; -1 marks a missing slot,
			// which would fail any comparison with real level ids.
			var file = new ObfuscatedFile(DailyLevelManager.fileName);
			return Enumerable.Range(0, 3).Select(i => file.GetInt(DailyLevelManager.dailyLevelPrefixKey + i, -1)).ToArray();
		}

		// The daily level popup: three level buttons (weapon and three stars each, a tap plays it), the friends'
		// star list, the timer.
		internal static UIDailyLevel Popup()
		{
			GameObject root = OptionsKit.Root("DailyLevel");
			UIDailyLevel popup = root.AddComponent<UIDailyLevel>();
			popup.levelButtons = new UIDailyLevelButton[3];
			for (int i = 0; i < 3; i++)
			{
				UIDailyLevelButton b = popup.levelButtons[i] = OptionsKit.Add<UIDailyLevelButton>(root, "Level" + i);
				b.weapon = OptionsKit.Add<Image>(b.gameObject, "Weapon");
				b.stars = new[] { 0, 1, 2 }.Select(s => OptionsKit.Add<RectTransform>(b.gameObject, "Star" + s).gameObject).ToArray();
				// Copies the loop index, because a for loop shares one variable and every listener
				// would otherwise see 3 after the loop.
				int level = i;
				b.gameObject.AddComponent<Button>().onClick.AddListener(() => popup.OnLevelButtonClicked(level));
			}
			popup.backgroundDim = OptionsKit.Add<TweenVisible>(root, "Dim");
			popup.inviteButton = OptionsKit.Add<RectTransform>(root, "Invite").gameObject;
			popup.loginButton = OptionsKit.Add<RectTransform>(root, "Login").gameObject;
			popup.timer = OptionsKit.Add<UIDateTime>(root, "Timer");
			// The timer writes its countdown into this Text at hour precision; the test later
			// waits for it to become non-empty.
			popup.timer.time = popup.timer.gameObject.AddComponent<Text>();
			popup.timer.precision = UIDateTimePrecision.HOUR;

			// The friends' star list scrolls vertically only, and its rows are cloned from the Row
			// template. The template sits under an inactive object outside the scroll, so it is
			// never counted among the shown rows.
			ScrollRect scroll = OptionsKit.Add<ScrollRect>(root, "Stars");
			scroll.horizontal = false;
			scroll.content = OptionsKit.Add<RectTransform>(scroll.gameObject, "Content");
			popup.stars = scroll.gameObject.AddComponent<UIStarsList>();
			GameObject prefabs = OptionsKit.Add<RectTransform>(root, "prefabs").gameObject;
			prefabs.SetActive(false);
			UIStarListElement row = OptionsKit.Add<UIStarListElement>(prefabs, "Row");
			row.userImage = OptionsKit.Add<Image>(row.gameObject, "Image");
			row.userName = OptionsKit.Add<Text>(row.gameObject, "Name");
			row.stars = OptionsKit.Add<Text>(row.gameObject, "Stars");
			row.contentBounds = new Bounds(Vector3.zero, new Vector3(400f, 100f, 0f));
			popup.stars.elementPrefab = row.gameObject;
			root.SetActive(true);
			// One step lets Awake and Start run before the test calls Show.
			PlayerLoop.Step();
			return popup;
		}

		// The menu's daily levels button: total stars, and its highlight and the map's.
		static UIShowDailyLevelsButton ShowButton()
		{
			GameObject root = OptionsKit.Root("menu");
			root.AddComponent<Canvas>();
			UIShowDailyLevelsButton show = OptionsKit.Add<UIShowDailyLevelsButton>(root, "Daily");
			show.stars = OptionsKit.Add<Text>(root, "Stars");
			// The test checks both highlights: the daily button's own and the one on the "Other"
			// object.
			show.highlight = Highlight(show.gameObject);
			show.otherHighlight = Highlight(OptionsKit.Add<RectTransform>(root, "Other").gameObject);
			root.SetActive(true);
			return show;
		}

		static UIButtonHighlight Highlight(GameObject go)
		{
			UIButtonHighlight h = go.AddComponent<UIButtonHighlight>();
			h.image = go.AddComponent<Image>();
			h.image.material = Resources.Load<Material>("UI/Sheen");
			h.sheenAnimation = new AnimationCurve();
			h.pulseAnimation = new AnimationCurve();
			return h;
		}

		/// <summary>
		/// Counts stars whose own active flag is set, giving 0 to 3 for the level the button shows.
		/// </summary>
		static int Lit(UIDailyLevelButton b)
		{
			return b.stars.Count(s => s.activeSelf);
		}

		[Fact]
		public void ThreeSinglesFewestStarsFirstAreSavedTillMidnightAndAPickStartsIt()
		{
			// Singles 0 to 2 get score 1 (one star each) and single 3 stays at none, so a
			// fewest-stars pick must include single 3.
			StartUp.Services();
			LevelInfo[] singles = _TEMP_Progress.levelsDirectory.singleLevels;
			for (int i = 0; i < 3; i++)
				singles[i].score = 1f; // one star each, single_04 none
			Start();
			// Cloned because a later check compares against the live array; comparing the live
			// array with itself would pass even if it changed in place.
			LevelInfo[] picked = (LevelInfo[])DailyLevelManager.dailyLevels.Clone();
			Assert.Contains(singles[3], picked);
			Assert.Equal(3, picked.Distinct().Count());
			Assert.Equal(picked.Select(l => l.levelId), Saved());
			// The next change time is saved as the start of tomorrow in local time.
			Assert.Equal(DateTime.Today.AddDays(1), new ObfuscatedFile(DailyLevelManager.fileName).GetDateTime(DailyLevelManager.changeTimekey, DateTime.MinValue));

			UIShowDailyLevelsButton show = ShowButton();
			// The total counts stars over the single levels: 1+1+1 = 3 here, and 6 later once
			// single_04 has three.
			Assert.Equal(("3", true, true), (show.stars.text, show.highlight.highlighted, show.otherHighlight.highlighted));

			UIDailyLevel popup = Popup();
			int played = 0;
			// The third callback counts plays; a level tap must call it exactly once.
			popup.Show(null, null, () => played++);
			PlayerLoop.Step();
			// UIDateTime skips a first countdown whose seconds read 0; the next second draws it.
			while (popup.timer.time.text == "")
			{
				// Real time has to pass between steps, because the countdown is measured against
				// the wall clock.
				System.Threading.Thread.Sleep(20);
				PlayerLoop.Step();
			}
			// Each button lights as many stars as its level has, in pick order.
			Assert.Equal(picked.Select(l => l.stars), popup.levelButtons.Select(Lit));
			Assert.All(popup.levelButtons, b => Assert.Same(singles[0].weaponSprite, b.weapon.sprite));
			Assert.StartsWith(Language.Get("TIME_REMAINING") + " ", popup.timer.time.text);
			// Reads the star count each friend row shows; rows must exist and run from most stars
			// to fewest.
			int[] rows = popup.stars.GetComponentsInChildren<UIStarListElement>().Select(r => int.Parse(r.stars.text)).ToArray();
			Assert.NotEmpty(rows);
			Assert.Equal(rows.OrderByDescending(s => s), rows);

			// Three stars on single_04 change nothing before midnight; after it, with the popup open,
			// the three one-star levels are picked, saved and shown.
			singles[3].score = 2f;
			// A step before the change time leaves the pick as it was, even though a score
			// changed.
			PlayerLoop.Step();
			Assert.Equal(picked, DailyLevelManager.dailyLevels);
			PassMidnight();
			// This step sees the passed change time, picks again, saves the new pick, and the open
			// popup redraws its buttons.
			PlayerLoop.Step();
			// With single_04 now scored highest, the fewest-star rule picks the three one-star
			// levels, ids 101 to 103, in any order.
			Assert.Equal(new[] { 101, 102, 103 }, DailyLevelManager.dailyLevels.Select(l => l.levelId).OrderBy(id => id));
			Assert.Equal(DailyLevelManager.dailyLevels.Select(l => l.levelId), Saved());
			Assert.Equal(new[] { 1, 1, 1 }, popup.levelButtons.Select(Lit));
			// Re-enabling the button makes it redraw its total and highlight from the new state.
			show.gameObject.SetActive(false);
			show.gameObject.SetActive(true);
			Assert.Equal(("6", false), (show.stars.text, show.highlight.highlighted));

			// Tapping slot 2 sets the level to play and fires the play callback once.
			popup.OnLevelButtonClicked(2);
			Assert.Equal((DailyLevelManager.dailyLevels[2].levelId, 1), (LevelConfig.levelId, played));
		}

		[Fact]
		public void WithOnlyTwoSinglesThePickEndsAndFillsTheThreeSlots()
		{
			StartUp.Services();
			LevelsDirectory directory = _TEMP_Progress.levelsDirectory;
			LevelInfo[] two = directory.singleLevels.Take(2).ToArray();
			// Swaps the directory's private single level list for its first two entries, so there
			// are fewer levels than slots.
			typeof(LevelsDirectory).GetField("_singleLevels", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(directory, two);
			Start();
			// All three slots are still filled, but only from the two levels: the distinct picks
			// sorted by id equal the two.
			Assert.Equal(two, DailyLevelManager.dailyLevels.Distinct().OrderBy(l => l.levelId));
			Assert.Equal(DailyLevelManager.dailyLevels.Select(l => l.levelId), Saved());
		}
	}
}
