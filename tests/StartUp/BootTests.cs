/*
 * Starts the game the way its boot scene does and checks what start-up leaves behind. BootScene
 * assembles the persistent UI and the Initializer while both are inactive. It then switches on the
 * UI first and the Initializer after it, and FramesToMenu steps frames until the menu scene loads.
 * Other tests start the services directly: the level, friends and store data they load, a save
 * that survives a simulated restart, and the Escape key closing the newest popup first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Boot
{
	// The namespace is not Tests.StartUp: Tests.StartUp is the start-up helper class.
	public class BootTests : GameTest
	{
		// The boot scene: the persistent UI root with its top bar and displays, then the Initializer.
		static UIPersistentElements BootScene()
		{
			GameObject ui = new GameObject("UIPersistentElements");
			// Kept inactive until everything is wired, so that start-up code sees the fields
			// already set.
			ui.SetActive(false);
			UIPersistentElements elements = ui.AddComponent<UIPersistentElements>();
			elements.topBar = Child(ui, "TopBar").AddComponent<TweenVisible>();
			elements.topBar.defaultShown = true;
			elements.goldDisplay = Child(ui, "Gold").AddComponent<UICurrencyDisplay>();
			elements.goldDisplay.currencyCount = elements.goldDisplay.gameObject.AddComponent<Text>();
			elements.energyDisplay = Child(ui, "Energy").AddComponent<UIEnergyDisplay>();
			elements.energyDisplay.energyDisplay = elements.energyDisplay.gameObject.AddComponent<Text>();
			elements.energyDisplay.rechargeTime = Child(ui, "Recharge").AddComponent<UIDateTime>();
			elements.energyDisplay.rechargeTime.time = elements.energyDisplay.rechargeTime.gameObject.AddComponent<Text>();

			GameObject boot = new GameObject("Initializer");
			boot.SetActive(false);
			boot.AddComponent<Initializer>().dyingLightPopup = Child(ui, "DyingLightPopup").AddComponent<UIPopup>();
			// The UI is switched on before the Initializer, so the persistent elements are awake
			// before booting starts.
			ui.SetActive(true);
			boot.SetActive(true);
			return elements;
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>
		/// Stops after 600 frames if the menu never loads, so a failing boot returns 600 instead of
		/// looping forever.
		/// </summary>
		static int FramesToMenu()
		{
			int frames = 0;
			while (Application.loadedLevelName != "menu" && frames < 600)
			{
				PlayerLoop.Step();
				frames++;
			}
			return frames;
		}

		[Fact]
		public void StartBehindTheGenuineCheckReachesTheMenuWithAFreshSave()
		{
			// Services are started first; adding the Initializer without this, as the third test
			// does, starts nothing.
			StartUp.Services();
			UIPersistentElements elements = BootScene();

			// 15 frames, achievements are ready at once, then 0.3 s.
			Assert.InRange(FramesToMenu(), 34, 36);
			Assert.Equal((60, 300), (Application.targetFrameRate, Shader.globalMaximumLOD));
			Assert.True(_TEMP_Progress.firstLaunch);

			// The persistent UI came through the load: top bar hidden, full energy and 50 gold shown.
			Assert.True(elements != null && UIPersistentElements.instance == elements);
			Assert.False(elements.topBar.visible);
			Assert.Equal("50", elements.goldDisplay.currencyCount.text);
			Assert.Equal("5", elements.energyDisplay.energyDisplay.text);
			// With full energy, the recharge time shows the localized FULL text instead of a time.
			Assert.Equal(Language.Get("FULL"), elements.energyDisplay.rechargeTime.time.text);
			Assert.Empty(faults);
		}

		[Fact]
		public void ServicesLoadTheDataAndTheSaveOutlivesARestart()
		{
			StartUp.Services();

			LevelsDirectory directory = _TEMP_Progress.levelsDirectory;
			Assert.Equal(new[] { "level_01", "level_02", "level_03", "level_04", "level_05" }, directory.levels.Select(l => l.name));
			// Level ids are 1–5 for the main levels, with 101–104 and 201–203 for the single
			// levels; single levels have index -1.
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 101, 102, 103, 104, 201, 202, 203 }, directory.organizedLevels.Keys.OrderBy(k => k));
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, directory.levels.Select(l => l.index));
			Assert.Equal(-1, directory.organizedLevels[101].index);
			Assert.Equal("gate_01_0", directory.organizedGates[2].level0.name);
			Assert.Equal("Theme_01", directory.levels[0].themeMenuSettings.name);
			// The local user, then the default friends.
			Assert.Equal(1 + directory.defaultFriends.Length, SZ3Friends.friends.Count);
			Assert.Equal(new[] { 20, 110, 240, 500, 1300 }, SZ3IAP.gold.Select(g => g.amount));
			Assert.Equal("LOOT_CRATE", SZ3IAP.lootCrate.id);
			Assert.Equal(SFXManager.maxActiveSounds, GameObject.Find("_SFXManager").GetComponents<AudioSource>().Length);

			// Spending, then quitting saves; the next start reads the save and is no first launch.
			_TEMP_Progress.StartLevel(0);
			PlayerLoop.Quit();
			Assert.NotEmpty(Directory.GetFiles(dataDir));

			// Resets the scene state and reloads the player prefs from disk, so the next start
			// reads only what was saved.
			PlayerLoop.Reset();
			PlayerLoop.ReloadPlayerPrefs();
			StartUp.Services();
			Assert.False(_TEMP_Progress.firstLaunch);
			Assert.Equal(4, _TEMP_Progress.energy.energy);
			// The save keeps its 50 gold, because starting a level spends energy and no gold.
			Assert.Equal(50, _TEMP_Progress.progress.gold.amount);
			Assert.Empty(faults);
		}

		[Fact]
		public void WithTheGenuineCheckAwakeStartsNoService()
		{
			new GameObject("Initializer").AddComponent<Initializer>();

			// Without StartUp.Services, the Initializer's Awake creates none of the manager
			// objects and leaves the frame rate at its default of -1.
			Assert.False(_TEMP_Progress.initialized);
			Assert.Null(GameObject.Find("_SFXManager"));
			Assert.Null(GameObject.Find("_inputManager"));
			Assert.Null(GameObject.Find("GoKitLite"));
			Assert.Equal(-1, Application.targetFrameRate);
		}

		[Fact]
		public void TheBackButtonGoesToTheTopListenerThenToTheOneBelow()
		{
			StartUp.Services();
			var closed = new List<string>();
			UIPopup lower = new GameObject("Lower").AddComponent<UIPopup>();
			UIPopup upper = new GameObject("Upper").AddComponent<UIPopup>();
			lower.Show(null, () => closed.Add("lower"));
			upper.Show(null, () => closed.Add("upper"));

			// The popup shown last is the top listener, so it closes first while the lower one
			// stays up.
			Escape();
			Assert.Equal(new[] { "upper" }, closed);
			Assert.True(lower.visible);

			Escape();
			Assert.Equal(new[] { "upper", "lower" }, closed);
			Assert.False(lower.visible);
		}

		/// <summary>
		/// Presses Escape for one frame and releases it for another, so that each call counts as a
		/// separate press.
		/// </summary>
		static void Escape()
		{
			PlayerLoop.SetKey(KeyCode.Escape, true);
			PlayerLoop.Step();
			PlayerLoop.SetKey(KeyCode.Escape, false);
			PlayerLoop.Step();
		}
	}
}
