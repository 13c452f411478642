// Stand-in for Unity's player loop (engine not available here): the scene, life-cycle calls, coroutines, frames.
// PlayerLoop is the host/test API: Step, RunFrames, RunSeconds, Pause, Focus, Quit, Reset, sceneLoaded, logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class PlayerLoop
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly HashSet<Object> s_dying = new HashSet<Object>();
		internal static int s_fixedSteps;
		internal static int s_frameEnds;
		internal static string s_pendingLevel;

		// After Application.LoadLevel has cleared the old scene: the host builds the named one.
		public static event Action<string> sceneLoaded;
		// Every Debug message: (kind "Log"/"Warning"/"Error"/"Exception", text).
		public static event Action<string, string> logged;
		// After each FixedUpdate pass (physics triggers), after LateUpdate (input ageing), on Reset.
		internal static event Action fixedUpdateHooks;
		internal static event Action frameEndHooks;
		internal static event Action resetHooks;

		// One frame of 1/60 s: Start, FixedUpdate steps, Update, coroutines, LateUpdate, end of frame, Destroy, LoadLevel.
		public static void Step()
		{
			Time.BeginFrame();
			RunStarts();
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-6)
			{
				Time.s_fixedTime += Time.fixedDeltaTime;
				s_fixedSteps++;
				Time.s_inFixed = true;
				try
				{
					Call(m => m.fixedUpdate);
					Hook(fixedUpdateHooks);
					Pump(Coroutine.Wait.Fixed);
				}
				finally
				{
					Time.s_inFixed = false;
				}
			}
			RunStarts();
			Call(m => m.update);
			Pump(Coroutine.Wait.Frame);
			Call(m => m.lateUpdate);
			Hook(frameEndHooks);
			s_frameEnds++;
			Pump(Coroutine.Wait.EndOfFrame);
			// Destroy takes effect here, after the end-of-frame coroutines have resumed, unlike
			// Unity, which finishes delayed destruction before rendering and so before
			// WaitForEndOfFrame resumes.
			RunDestroys();
			Compact();
			if (s_pendingLevel != null)
			{
				LoadPendingLevel();
			}
		}

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		// As many frames as cover the given (unscaled) seconds.
		public static void RunSeconds(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / Time.kFrame - 1e-4));
		}

		public static void Pause(bool paused)
		{
			Tell(m => m.pause, paused);
		}

		public static void Focus(bool focused)
		{
			Tell(m => m.focus, focused);
		}

		public static void Quit()
		{
			Tell(m => m.quit, null);
		}

		// Destroys every scene object (DontDestroyOnLoad ones too), clears the loop and sets Time back to 0.
		public static void Reset()
		{
			for (int pass = 0; pass < 3; pass++)
			{
				List<GameObject> roots = s_objects.FindAll(g => !g._destroyed && g._transform._parent == null);
				if (roots.Count == 0)
				{
					break;
				}
				foreach (GameObject go in roots)
				{
					DestroyNow(go);
				}
			}
			foreach (GameObject go in s_objects)
			{
				go._destroyed = true;
			}
			s_pendingLevel = null;
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_dying.Clear();
			s_fixedSteps = 0;
			s_frameEnds = 0;
			sceneLoaded = null;
			Time.Reset();
			Application.Reset();
			Hook(resetHooks);
		}

		internal static void Log(string kind, string text)
		{
			Console.WriteLine(kind == "Log" ? text : kind + ": " + text);
			Action<string, string> l = logged;
			if (l != null)
			{
				l(kind, text);
			}
		}

		static void Hook(Action hooks)
		{
			if (hooks != null)
			{
				try
				{
					hooks();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static void RunStarts()
		{
			for (int i = 0, n = s_behaviours.Count; i < n; i++)
			{
				MonoBehaviour mb = s_behaviours[i];
				if (!mb._started && mb._awoken && !mb._destroyed && mb._enabled && mb._go.activeInHierarchy)
				{
					mb._started = true;
					IEnumerator routine = ScriptMethods.Call(mb, mb._messages.start) as IEnumerator;
					if (routine != null && !mb._destroyed && mb._go.activeInHierarchy)
					{
						mb.StartCoroutine(routine);
					}
				}
			}
		}

		// FixedUpdate/Update/LateUpdate of started, enabled behaviours on active objects.
		static void Call(Func<ScriptMethods, MethodInfo> pick)
		{
			for (int i = 0, n = s_behaviours.Count; i < n; i++)
			{
				MonoBehaviour mb = s_behaviours[i];
				MethodInfo m = pick(mb._messages);
				if (m != null && mb._started && !mb._destroyed && mb._enabled && mb._go.activeInHierarchy)
				{
					ScriptMethods.Call(mb, m);
				}
			}
		}

		static void Tell(Func<ScriptMethods, MethodInfo> pick, object arg)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				MethodInfo m = pick(mb._messages);
				if (m != null && mb._awoken && !mb._destroyed && mb._go.activeInHierarchy)
				{
					ScriptMethods.Call(mb, m, arg == null ? null : new object[] { arg });
				}
			}
		}

		static void Pump(Coroutine.Wait phase)
		{
			for (int i = 0, n = s_coroutines.Count; i < n; i++)
			{
				Coroutine co = s_coroutines[i];
				if (co._done)
				{
					continue;
				}
				if (co._owner._destroyed)
				{
					co._done = true;
				}
				else if (co.Ready(phase))
				{
					co.Advance();
				}
			}
		}

		static void RunDestroys()
		{
			while (true)
			{
				List<KeyValuePair<Object, double>> due = s_destroyQueue.FindAll(p => p.Value <= Time.s_time + 1e-6);
				if (due.Count == 0)
				{
					return;
				}
				s_destroyQueue.RemoveAll(p => p.Value <= Time.s_time + 1e-6);
				foreach (KeyValuePair<Object, double> p in due)
				{
					DestroyNow(p.Key);
				}
			}
		}

		static void Compact()
		{
			s_objects.RemoveAll(g => g._destroyed);
			s_behaviours.RemoveAll(b => b._destroyed);
			s_coroutines.RemoveAll(c => c._done);
		}

		static void LoadPendingLevel()
		{
			string level = s_pendingLevel;
			s_pendingLevel = null;
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go._destroyed && go._transform._parent == null && !go._keepOnLoad)
				{
					DestroyNow(go);
				}
			}
			Compact();
			Application.SetLevel(level);
			Action<string> loaded = sceneLoaded;
			if (loaded != null)
			{
				try
				{
					loaded(level);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// The subtree's objects that are active in the hierarchy (the root's parents assumed active), parents first.
		internal static List<GameObject> ActiveTree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(root, list, true);
			return list;
		}

		static void AddTree(GameObject go, List<GameObject> list, bool activeOnly)
		{
			if (activeOnly && !go._activeSelf)
			{
				return;
			}
			list.Add(go);
			foreach (Transform child in go._transform._children.ToArray())
			{
				AddTree(child._go, list, activeOnly);
			}
		}

		// After SetActive or SetParent: wake what became active, disable what stopped being active.
		internal static void HierarchyChanged(GameObject go, List<GameObject> wasActive)
		{
			if (go.isAsset || go._destroyed)
			{
				return;
			}
			bool now = go.activeInHierarchy;
			if (wasActive == null && now)
			{
				Activate(ActiveTree(go));
			}
			else if (wasActive != null && !now)
			{
				Deactivate(wasActive);
			}
		}

		internal static void Activate(List<GameObject> gos)
		{
			foreach (GameObject go in gos)
			{
				foreach (Component c in go._components.ToArray())
				{
					if (go._destroyed || !go.activeInHierarchy)
					{
						break;
					}
					if (!c._destroyed)
					{
						Wake(c);
					}
				}
			}
		}

		// Awake once (the first time its object is active in the scene), then OnEnable if enabled.
		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c._awoken)
			{
				c._awoken = true;
				try
				{
					c.OnEngineAwake();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				if (mb != null)
				{
					ScriptMethods.Call(mb, mb._messages.awake);
				}
			}
			if (mb != null && mb._enabled && !mb._enabledState && !mb._destroyed && mb._go.activeInHierarchy)
			{
				mb._enabledState = true;
				ScriptMethods.Call(mb, mb._messages.onEnable);
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb != null && mb._enabledState)
			{
				mb._enabledState = false;
				ScriptMethods.Call(mb, mb._messages.onDisable);
			}
		}

		// OnDisable on what was active; their coroutines stop.
		internal static void Deactivate(List<GameObject> gos)
		{
			HashSet<GameObject> set = new HashSet<GameObject>(gos);
			foreach (GameObject go in gos)
			{
				foreach (Component c in go._components.ToArray())
				{
					Disable(c as MonoBehaviour);
				}
			}
			foreach (Coroutine co in s_coroutines)
			{
				if (set.Contains(co._owner._go))
				{
					co._done = true;
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.isAsset || mb._destroyed || !mb._awoken || !mb._go.activeInHierarchy)
			{
				return;
			}
			if (mb._enabled)
			{
				Wake(mb);
			}
			else
			{
				Disable(mb);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
			{
				if (co._owner == owner)
				{
					co._done = true;
				}
			}
		}

		// OnDisable, then OnDestroy (for what was awake), then gone: a GameObject with all its children.
		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed || !s_dying.Add(obj))
			{
				return;
			}
			try
			{
				GameObject go = obj as GameObject;
				Component comp = obj as Component;
				if (go != null)
				{
					if (go.activeInHierarchy)
					{
						foreach (GameObject g in ActiveTree(go))
						{
							foreach (Component c in g._components.ToArray())
							{
								Disable(c as MonoBehaviour);
							}
						}
					}
					List<GameObject> tree = new List<GameObject>();
					AddTree(go, tree, false);
					foreach (GameObject g in tree)
					{
						foreach (Component c in g._components.ToArray())
						{
							MonoBehaviour mb = c as MonoBehaviour;
							if (mb != null && mb._awoken && !mb._destroyed)
							{
								ScriptMethods.Call(mb, mb._messages.onDestroy);
							}
						}
					}
					if (go._transform._parent != null)
					{
						go._transform._parent._children.Remove(go._transform);
					}
					foreach (GameObject g in tree)
					{
						g._destroyed = true;
						foreach (Component c in g._components)
						{
							c._destroyed = true;
						}
					}
				}
				else if (comp is Transform)
				{
					Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
				}
				else if (comp != null)
				{
					MonoBehaviour mb = comp as MonoBehaviour;
					Disable(mb);
					if (mb != null && mb._awoken)
					{
						ScriptMethods.Call(mb, mb._messages.onDestroy);
					}
					comp._destroyed = true;
					comp._go._components.Remove(comp);
				}
				else
				{
					obj._destroyed = true;
				}
			}
			finally
			{
				s_dying.Remove(obj);
			}
		}
	}

	// The life-cycle methods a MonoBehaviour type declares (any access), found once per type; SendMessage lookups.
	internal sealed class ScriptMethods
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, ScriptMethods> s_types = new Dictionary<Type, ScriptMethods>();
		static readonly Dictionary<(Type, string), List<MethodInfo>> s_named = new Dictionary<(Type, string), List<MethodInfo>>();

		internal MethodInfo awake, onEnable, start, fixedUpdate, update, lateUpdate, onDisable, onDestroy, pause, focus, quit;

		internal static ScriptMethods Of(Type t)
		{
			ScriptMethods m;
			if (!s_types.TryGetValue(t, out m))
			{
				m = new ScriptMethods
				{
					awake = Find(t, "Awake", null),
					onEnable = Find(t, "OnEnable", null),
					start = Find(t, "Start", null),
					fixedUpdate = Find(t, "FixedUpdate", null),
					update = Find(t, "Update", null),
					lateUpdate = Find(t, "LateUpdate", null),
					onDisable = Find(t, "OnDisable", null),
					onDestroy = Find(t, "OnDestroy", null),
					pause = Find(t, "OnApplicationPause", typeof(bool)),
					focus = Find(t, "OnApplicationFocus", typeof(bool)),
					quit = Find(t, "OnApplicationQuit", null),
				};
				s_types[t] = m;
			}
			return m;
		}

		static MethodInfo Find(Type t, string name, Type arg)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, Declared, null, arg == null ? Type.EmptyTypes : new Type[] { arg }, null);
				if (m != null)
				{
					return m;
				}
			}
			return null;
		}

		// An exception is logged with its stack, as Unity does, and the caller goes on.
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
		{
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		static List<MethodInfo> Named(Type t, string name)
		{
			(Type, string) key = (t, name);
			List<MethodInfo> list;
			if (!s_named.TryGetValue(key, out list))
			{
				list = new List<MethodInfo>();
				for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Declared))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
						{
							list.Add(m);
						}
					}
				}
				s_named[key] = list;
			}
			return list;
		}

		// The method of that name taking nothing or the value, on one behaviour; whether there was one.
		internal static bool Send(MonoBehaviour mb, string name, object value)
		{
			foreach (MethodInfo m in Named(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					Call(mb, m);
					return true;
				}
				Type p = ps[0].ParameterType;
				if (value == null ? !p.IsValueType : p.IsInstanceOfType(value))
				{
					Call(mb, m, new object[] { value });
					return true;
				}
			}
			return false;
		}

		// To every MonoBehaviour (enabled or not) of an active scene object.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go.isAsset || go._destroyed || !go.activeInHierarchy)
			{
				return false;
			}
			bool found = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb._destroyed)
				{
					found |= Send(mb, name, value);
				}
			}
			return found;
		}
	}
}
