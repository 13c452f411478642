// Stand-in for UnityEngine's ScriptableObject (engine not available here).
using System;
using System.Reflection;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Enable(so);
			return so;
		}

		// Calls OnEnable, as Unity does when one is created or loaded.
		internal static void Enable(ScriptableObject so)
		{
			for (Type t = so.GetType(); t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					try
					{
						m.Invoke(so, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogError(e.InnerException);
					}
					return;
				}
			}
		}
	}
}
