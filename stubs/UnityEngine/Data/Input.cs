// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode (engine not available here): the host sets them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Touch[] _touches = new Touch[0];
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _lastKeys = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount
		{
			get { return multiTouchEnabled ? _touches.Length : Math.Min(_touches.Length, 1); }
		}

		public static Touch[] touches
		{
			get
			{
				Touch[] t = new Touch[touchCount];
				Array.Copy(_touches, t, t.Length);
				return t;
			}
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _keys.Contains(key) && !_lastKeys.Contains(key);
		}

		internal static void SetTouches(Touch[] touches)
		{
			_touches = (Touch[])touches.Clone();
			Hook();
		}

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				_keys.Add(key);
			}
			else
			{
				_keys.Remove(key);
			}
			Hook();
		}

		static void Reset()
		{
			_touches = new Touch[0];
			_keys.Clear();
			_lastKeys.Clear();
			multiTouchEnabled = true;
		}

		static void Hook()
		{
			PlayerLoop.frameEndHooks -= EndFrame;
			PlayerLoop.frameEndHooks += EndFrame;
			PlayerLoop.resetHooks -= Reset;
			PlayerLoop.resetHooks += Reset;
		}

		// After each frame: keys remember this frame's state; Began/Moved touches hold still, Ended/Canceled ones lift.
		static void EndFrame()
		{
			_lastKeys.Clear();
			_lastKeys.UnionWith(_keys);
			List<Touch> held = new List<Touch>();
			foreach (Touch t in _touches)
			{
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				{
					Touch still = t;
					still.phase = TouchPhase.Stationary;
					held.Add(still);
				}
			}
			_touches = held.ToArray();
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>
	/// Only None and Escape exist here; Unity's KeyCode has every key.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}
