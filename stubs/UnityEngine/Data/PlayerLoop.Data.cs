// Stand-in host API (no Unity counterpart): input and saved-data controls for the host and tests.
namespace UnityEngine
{
	public static partial class PlayerLoop
	{
		// What Input reports from the next frame on; after each frame Began/Moved become Stationary and Ended/Canceled are lifted.
		public static void SetTouches(params Touch[] touches)
		{
			Input.SetTouches(touches);
		}

		// Held until set up again; GetKeyDown is true in the first frame it is held.
		public static void SetKey(KeyCode key, bool down)
		{
			Input.SetKey(key, down);
		}

		// Re-read PlayerPrefs from the current persistentDataPath (after GAME_DATA_DIR changes).
		public static void ReloadPlayerPrefs()
		{
			PlayerPrefs.Reload();
		}
	}
}
