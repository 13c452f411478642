using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for static code on a hidden object that survives scene loads.
/// </summary>
public class CoroutineHelper : MonoBehaviour
{
	protected static CoroutineHelper _instance;

	public static Coroutine ExecuteCoroutine(IEnumerator routine)
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("CoroutineHelper");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<CoroutineHelper>();
		}
		return _instance.StartCoroutine(routine);
	}
}
