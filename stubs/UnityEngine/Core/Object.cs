// Stand-in for UnityEngine's Object (engine not available here): identity, names, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;

		[NonSerialized] readonly int _id = Interlocked.Increment(ref s_nextId);
		[NonSerialized] internal string _name = "";
		[NonSerialized] internal bool _destroyed;
		// True for things Resources loads (prefabs, ScriptableObjects, art): never in the scene, never called back.
		[NonSerialized] internal bool isAsset;

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && c._go != null ? c._go._name : _name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c._go != null)
				{
					c._go._name = value;
				}
				else
				{
					_name = value;
				}
			}
		}

		public int GetInstanceID()
		{
			return _id;
		}

		public override string ToString()
		{
			return _destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			return ((object)o != null || other == null) && Compare(this, o);
		}

		public override int GetHashCode()
		{
			return _id;
		}

		// A destroyed object equals null, as in Unity.
		static bool Compare(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if (aNull && bNull)
			{
				return true;
			}
			if (bNull)
			{
				return a._destroyed;
			}
			if (aNull)
			{
				return b._destroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y)
		{
			return Compare(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !Compare(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return !Compare(exists, null);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, false, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false)
		{
			return Cloner.Clone(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		// Destroyed at the end of the frame (or once t seconds of game time have passed).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj == null)
			{
				return;
			}
			if (obj.isAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
				return;
			}
			PlayerLoop.s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (obj.isAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
				return;
			}
			PlayerLoop.DestroyNow(obj);
		}

		// Marks the GameObject so Application.LoadLevel keeps it (it has to be a root object).
		public static void DontDestroyOnLoad(Object target)
		{
			// After the warning a child still gets the flag, but LoadPendingLevel reads it only on
			// root objects, so it matters only if the object is a root when the level loads.
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go == null)
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			}
			go._keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// Live components (or GameObjects) of active scene objects, assets left out.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in PlayerLoop.s_objects)
			{
				if (go._destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go._components)
				{
					if (!c._destroyed && type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}
	}
}
