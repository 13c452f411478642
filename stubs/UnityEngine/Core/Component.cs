// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject _go;
		[NonSerialized] internal bool _awoken;

		public GameObject gameObject
		{
			get { return _go; }
		}

		/// <summary>
		/// Still returns the object's Transform after this component is destroyed, unlike Unity,
		/// which throws MissingReferenceException on a destroyed component.
		/// </summary>
		public Transform transform
		{
			get { return _go._transform; }
		}

		// Called once, right before Awake would be, when the object first becomes active in the scene
		// (engine components use it for playOnAwake and the like).
		internal virtual void OnEngineAwake()
		{
		}

		public T GetComponent<T>()
		{
			return _go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return _go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return _go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return _go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			_go.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					PlayerLoop.EnabledChanged(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && _go != null && _go.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal ScriptMethods _messages;
		[NonSerialized] internal bool _started;
		[NonSerialized] internal bool _enabledState;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (isAsset || _destroyed || !_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			PlayerLoop.s_coroutines.Add(co);
			co.Advance();
			return co;
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this);
		}
	}
}
