// Stand-in for UnityEngine's Application, Time and Debug (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class Application
	{
		static readonly List<string> s_levels = new List<string> { "" };
		static string s_level = "";

		// Never true here: nothing in the stand-in makes the build count as genuine.
		public static bool genuine
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName
		{
			get { return s_level; }
		}

		// Levels are numbered in the order they are first loaded (the boot scene, "", is 0).
		public static int loadedLevel
		{
			get { return s_levels.IndexOf(s_level); }
		}

		// GAME_DATA_DIR, else a folder under the system temp folder.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Path.GetTempPath(), "zombie-shooter-data");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		// After the current frame: every root object not marked DontDestroyOnLoad goes, then PlayerLoop.sceneLoaded.
		public static void LoadLevel(string name)
		{
			PlayerLoop.s_pendingLevel = name;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		internal static void SetLevel(string name)
		{
			if (!s_levels.Contains(name))
			{
				s_levels.Add(name);
			}
			s_level = name;
		}

		internal static void Reset()
		{
			s_levels.RemoveRange(1, s_levels.Count - 1);
			s_level = "";
			targetFrameRate = -1;
		}
	}

	// Frames are a fixed 1/60 s of unscaled time; game time is that times timeScale.
	public sealed class Time
	{
		internal const float kFrame = 1f / 60f;
		internal static double s_time;
		internal static double s_fixedTime;
		internal static double s_unscaledTime;
		internal static int s_frameCount;
		internal static bool s_inFixed;
		static float s_deltaTime;
		static float s_unscaledDeltaTime;
		static float s_timeScale = 1f;
		static float s_fixedDeltaTime = 0.02f;

		public static float time
		{
			get { return (float)(s_inFixed ? s_fixedTime : s_time); }
		}

		public static float deltaTime
		{
			get { return s_inFixed ? fixedDeltaTime : s_deltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = Math.Max(0.0001f, value); }
		}

		public static float unscaledDeltaTime
		{
			get { return s_unscaledDeltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_unscaledTime; }
		}

		public static int frameCount
		{
			get { return s_frameCount; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = Math.Max(0f, value); }
		}

		internal static void BeginFrame()
		{
			s_frameCount++;
			s_unscaledDeltaTime = kFrame;
			s_unscaledTime += kFrame;
			s_deltaTime = kFrame * s_timeScale;
			s_time += s_deltaTime;
		}

		internal static void Reset()
		{
			s_time = s_fixedTime = s_unscaledTime = 0;
			s_frameCount = 0;
			s_inFixed = false;
			s_deltaTime = s_unscaledDeltaTime = 0f;
			s_timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	// To the console (and PlayerLoop.logged).
	public sealed class Debug
	{
		public static void Log(object message)
		{
			PlayerLoop.Log("Log", Text(message));
		}

		public static void LogWarning(object message)
		{
			PlayerLoop.Log("Warning", Text(message));
		}

		public static void LogError(object message)
		{
			PlayerLoop.Log("Error", Text(message));
		}

		public static void LogException(Exception exception)
		{
			PlayerLoop.Log("Exception", exception.ToString());
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
