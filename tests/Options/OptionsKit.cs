using UnityEngine;

namespace Tests.Options
{
	// Scene building for the options tests: objects are made under an inactive root, their fields set,
	// then the root is switched on, so Awake sees the fields as a loaded scene's would.
	static class OptionsKit
	{
		public static GameObject Root(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		public static T Add<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			if (typeof(T) != typeof(RectTransform))
				go.AddComponent<RectTransform>();
			return go.AddComponent<T>();
		}
	}
}
