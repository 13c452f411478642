using System;
using UnityEngine;

/// <summary>
/// Hands application focus changes to static code, from a hidden object that survives scene loads.
/// </summary>
public class EventSubscriber : MonoBehaviour
{
	protected static EventSubscriber _instance;
	protected static event Action<bool> _onApplicationFocus;

	public static void AddOnApplicationFocusListener(Action<bool> listener)
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("EventSubscriber");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<EventSubscriber>();
		}
		_onApplicationFocus += listener;
	}

	void OnApplicationFocus(bool focused)
	{
		if (_onApplicationFocus != null)
		{
			_onApplicationFocus(focused);
		}
	}
}
