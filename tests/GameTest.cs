using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// Base of the game's tests: each starts on an empty scene, a fresh data folder and a fixed random seed,
	/// and records what the game logs while it runs.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string dataDir;
		// Messages as the console shows them ("Warning: " before a warning), errors and exceptions aside.
		protected readonly List<string> logs = new List<string>();
		protected readonly List<string> faults = new List<string>();

		protected GameTest()
		{
			PlayerLoop.Reset();
			dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataDir);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			PlayerLoop.ReloadPlayerPrefs();
			UnityEngine.Random.InitState(1);
			PlayerLoop.logged += OnLogged;
		}

		public virtual void Dispose()
		{
			PlayerLoop.logged -= OnLogged;
			PlayerLoop.Reset();
		}

		void OnLogged(string kind, string text)
		{
			if (kind == "Exception" || kind == "Error")
				faults.Add(text);
			else
				logs.Add(kind == "Log" ? text : kind + ": " + text);
		}
	}
}
