using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Rest
{
	/// <summary>
	/// Shared setup of the Rest tests: the messages logged while a test runs, and scene objects built
	/// as a scene would hold them.
	/// </summary>
	public abstract class RestTest : GameTest
	{
		protected readonly List<string> logs = new List<string>();
		protected readonly List<string> faults = new List<string>();

		protected RestTest()
		{
			PlayerLoop.logged += OnLogged;
		}

		public override void Dispose()
		{
			PlayerLoop.logged -= OnLogged;
			Time.timeScale = 1f;
			base.Dispose();
		}

		void OnLogged(string kind, string text)
		{
			(kind == "Exception" || kind == "Error" ? faults : logs).Add(text);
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
			go.AddComponent<TweenVisibleTransform>().settings = new TweenVisibleTransformSettings
			{
				type = TransformTweenType.SCALE,
				shownValue = Vector3.one,
				hiddenValue = Vector3.zero,
				showSettings = Tests.Cpt.TweenVisibleTests.Timing(0.25f),
				hideSettings = Tests.Cpt.TweenVisibleTests.Timing(0.25f)
			};
			T t = go.AddComponent<T>();
			t.defaultShown = shown;
			return t;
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
