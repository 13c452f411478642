using System;
using System.IO;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// Base of the game's tests: each starts on an empty scene, a fresh data folder and a fixed random seed.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string dataDir;

		protected GameTest()
		{
			PlayerLoop.Reset();
			dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataDir);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			PlayerLoop.ReloadPlayerPrefs();
			UnityEngine.Random.InitState(1);
		}

		public virtual void Dispose()
		{
			PlayerLoop.Reset();
		}
	}
}
