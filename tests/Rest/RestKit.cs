using System;
using Tests.Menu;
using UnityEngine;
using Xunit;

namespace Tests.Rest
{
	/// <summary>
	/// Shared setup of the Rest tests: what was logged while a test runs, and scene objects built
	/// as a scene would hold them.
	/// </summary>
	public abstract class RestTest : GameTest
	{
		public override void Dispose()
		{
			Time.timeScale = 1f;
			base.Dispose();
		}

		protected void NoFaults()
		{
			Assert.True(faults.Count == 0, string.Join("\n", faults));
		}

		protected int Logged(string part)
		{
			return logs.FindAll(l => l.Contains(part)).Count;
		}

		// A panel that scales in and out over 0.25 s.
		protected static T Tweened<T>(GameObject go, bool shown) where T : TweenVisible
		{
			return MenuScene.Tweened<T>(go, shown);
		}

		protected static GameObject Child(Component parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			return go;
		}

		protected static T Add<T>(Component parent, string name) where T : Component
		{
			return Child(parent, name).AddComponent<T>();
		}
	}
}
