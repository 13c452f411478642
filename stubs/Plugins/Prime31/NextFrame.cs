// Plugin-side helper, not an SDK type: delivers vendor SDK callbacks (Prime31, Heyzap) on the next frame, as their native UnitySendMessage would.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
	static NextFrame _runner;

	readonly List<KeyValuePair<float, Action>> _queued = new List<KeyValuePair<float, Action>>();

	public static void Run(Action action)
	{
		if (_runner == null)
		{
			GameObject go = new GameObject("VendorCallbacks");
			DontDestroyOnLoad(go);
			_runner = go.AddComponent<NextFrame>();
		}
		_runner._queued.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup, action));
	}

	// Runs, in order, what was queued in an earlier frame.
	void Update()
	{
		float now = Time.realtimeSinceStartup;
		while (_queued.Count > 0 && _queued[0].Key < now)
		{
			Action action = _queued[0].Value;
			_queued.RemoveAt(0);
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}
	}
}
