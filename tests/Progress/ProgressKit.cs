using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Progress
{
	// Starting, closing and restarting the game on one data folder; the save files as a later run
	// (or a player with a hex editor) finds them; the top bar and energy popup a scene holds.
	static class ProgressKit
	{
		public const string MainSave = _TEMP_Progress.saveFileName;

		// Initializer.Awake's services, then one frame (Update and Start run).
		public static void Launch()
		{
			StartUp.Services();
			PlayerLoop.Step();
		}

		// The app is killed without a quit message and started again from what it saved.
		public static void Relaunch(Action whileClosed = null)
		{
			PlayerLoop.Reset();
			if (whileClosed != null)
				whileClosed();
			Launch();
		}

		// Writes values into a save file through the file's own class, as an earlier run would have.
		public static void Edit(string name, Action<ObfuscatedFile> edit)
		{
			var file = new ObfuscatedFile(name);
			edit(file);
			file.Save();
		}

		public static string PathOf(string name)
		{
			return Application.persistentDataPath + "/" + LorviRo.GetHash(name) + ".txt";
		}

		// Rewrites the stored (padded) int of one key with other bytes; its hash is left as it was.
		public static void Tamper(string name, string key)
		{
			string path = PathOf(name);
			string hashed = LorviRo.GetHash(key);
			var output = new MemoryStream();
			using (var r = new BinaryReader(File.OpenRead(path)))
			using (var w = new BinaryWriter(output))
			{
				w.Write(r.ReadInt32());
				w.Write(r.ReadInt64());
				int count = r.ReadInt32();
				w.Write(count);
				for (int i = 0; i < count; i++)
				{
					string k = r.ReadString();
					int v = r.ReadInt32();
					w.Write(k);
					w.Write(k == hashed ? v ^ 0x3E7 : v);
				}
				for (int table = 0; table < 2; table++)
				{
					count = r.ReadInt32();
					w.Write(count);
					for (int i = 0; i < count * 2; i++)
						w.Write(r.ReadString());
				}
				w.Flush();
				r.Close();
				File.WriteAllBytes(path, output.ToArray());
			}
		}

		static Text NewText(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go.AddComponent<Text>();
		}

		static T New<T>(string name, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		// Lives count with the "time to next" clock beside it.
		public static UIEnergyDisplay EnergyDisplay(Transform parent)
		{
			var display = New<UIEnergyDisplay>("Energy", parent);
			display.showMaxEnergy = true;
			display.energyDisplay = NewText("Count", display.transform);
			display.rechargeTime = New<UIDateTime>("Recharge", display.transform);
			display.rechargeTime.time = NewText("Time", display.rechargeTime.transform);
			display.rechargeTime.precision = UIDateTimePrecision.MINUTE;
			return display;
		}

		// The persistent top bar: its Start hands the saved gold and lives to the displays.
		public static UIPersistentElements TopBar()
		{
			var bar = New<UIPersistentElements>("PersistentElements");
			bar.energyDisplay = EnergyDisplay(bar.transform);
			bar.goldDisplay = New<UICurrencyDisplay>("Gold", bar.transform);
			bar.goldDisplay.currencyCount = NewText("Count", bar.goldDisplay.transform);
			return bar;
		}

		// The lives popup with its request-lives list (no friends), buttons, cost and notify toggle.
		public static UIEnergyPopup EnergyPopup()
		{
			var popup = New<UIEnergyPopup>("EnergyPopup");
			Transform t = popup.transform;
			popup.energyDisplay = EnergyDisplay(t);
			popup.cost = NewText("Cost", t);
			popup.purchaseButton = New<Button>("Buy", t).gameObject;
			popup.requestButton = New<Button>("Request", t).gameObject;
			popup.backgroundDim = New<TweenVisible>("Dim");
			popup.notifyFull = New<Toggle>("NotifyFull", t);

			var request = new GameObject("RequestLives");
			request.SetActive(false);
			var scroll = request.AddComponent<ScrollRect>();
			scroll.content = New<RectTransform>("Content", request.transform);
			var lives = request.AddComponent<UIRequestLives>();
			lives.friendsList = request.AddComponent<UIFriendSelectorList>();
			lives.requestDisplay = new GameObject("Request");
			lives.inviteDisplay = new GameObject("Invite");
			lives.sendButton = New<Button>("Send", request.transform);
			lives.selectAll = New<Toggle>("SelectAll", request.transform);
			request.SetActive(true);
			popup.requestLives = lives;
			return popup;
		}

		// "mm:ss" as UIDateTime draws it, in seconds.
		public static int Seconds(Text clock)
		{
			string[] parts = clock.text.Split(':');
			return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
		}
	}
}
