// Stand-in for Unity's serialization as Object.Instantiate uses it (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Unity's rule: instance fields that are public and not [NonSerialized], or carry [SerializeField];
	// base classes included (theirs first); const, static and readonly left out.
	internal static class SerializedFields
	{
		static readonly Dictionary<Type, FieldInfo[]> s_cache = new Dictionary<Type, FieldInfo[]>();

		public static IEnumerable<FieldInfo> Of(Type t)
		{
			lock (s_cache)
			{
				FieldInfo[] fields;
				if (!s_cache.TryGetValue(t, out fields))
				{
					List<FieldInfo> list = new List<FieldInfo>();
					for (Type b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
					{
						List<FieldInfo> own = new List<FieldInfo>();
						foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (Serialized(f))
							{
								own.Add(f);
							}
						}
						list.InsertRange(0, own);
					}
					fields = list.ToArray();
					s_cache[t] = fields;
				}
				return fields;
			}
		}

		internal static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !NonSerialized(f) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		internal static bool NonSerialized(FieldInfo f)
		{
			return (f.Attributes & FieldAttributes.NotSerialized) != 0;
		}
	}

	// Object.Instantiate: a GameObject is copied with its children and components (new objects, so field
	// initializers run), serialized fields copied deep, references into the copied hierarchy re-pointed.
	// Types of this assembly (the engine's own components) copy every field not marked [NonSerialized].
	internal static class Cloner
	{
		static readonly Assembly s_engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		const int MaxDepth = 10;

		internal static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original)._go : null);
			if (src == null)
			{
				Object copy = (Object)New(original.GetType());
				CopyFields(original, copy, map, 0);
				copy._name = original.name + "(Clone)";
				if (copy is ScriptableObject)
				{
					ScriptableObject.Enable((ScriptableObject)copy);
				}
				return copy;
			}
			List<Component> parts = new List<Component>();
			GameObject root = CopyTree(src, map, parts);
			foreach (Component part in parts)
			{
				CopyFields(part, map[part], map, 0);
			}
			root._name = src._name + "(Clone)";
			Transform t = root._transform;
			t.position = src._transform.position;
			t.rotation = src._transform.rotation;
			if (parent != null)
			{
				t.SetParent(parent, worldStays);
			}
			if (setPose)
			{
				t.position = pos;
				t.rotation = rot;
			}
			if (root.activeInHierarchy)
			{
				PlayerLoop.Activate(PlayerLoop.ActiveTree(root));
			}
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> parts)
		{
			GameObject go = new GameObject(src._name, false, src._transform.GetType());
			go._activeSelf = src._activeSelf;
			go._tag = src._tag;
			go.layer = src.layer;
			map[src] = go;
			map[src._transform] = go._transform;
			parts.Add(src._transform);
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed)
				{
					continue;
				}
				Component copy = (Component)New(c.GetType());
				if (c is Behaviour)
				{
					((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
				}
				go.Attach(copy);
				map[c] = copy;
				parts.Add(c);
			}
			foreach (Transform child in src._transform._children)
			{
				Transform ct = CopyTree(child._go, map, parts)._transform;
				ct._parent = go._transform;
				go._transform._children.Add(ct);
			}
			return go;
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool IsEngine(Type t)
		{
			return t.Assembly == s_engine;
		}

		// What a copy carries over: engine types everything but [NonSerialized] and the object model's own state.
		static FieldInfo[] Fields(Type t)
		{
			FieldInfo[] fields;
			if (s_fields.TryGetValue(t, out fields))
			{
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
			{
				if (b == typeof(Object) || b == typeof(Component) || b == typeof(Behaviour) || b == typeof(MonoBehaviour))
				{
					continue;
				}
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsEngine(b) ? !SerializedFields.NonSerialized(f) : SerializedFields.Serialized(f))
					{
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			s_fields[t] = fields;
			return fields;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v;
				if (Copy(f.GetValue(src), IsEngine(f.DeclaringType), map, depth, out v))
				{
					f.SetValue(dst, v);
				}
			}
		}

		// A serializable value copied deep; false when Unity would not serialize it (the copy keeps its initializer).
		static bool Copy(object v, bool engine, Dictionary<object, object> map, int depth, out object r)
		{
			r = v;
			// A null field stays null in the clone here, unlike Unity, whose serializer gives a
			// null field of a [Serializable] plain class a new instance.
			if (v == null || v is string)
			{
				return true;
			}
			Object o = v as Object;
			if (o != null)
			{
				object mapped;
				if (map.TryGetValue(o, out mapped))
				{
					r = mapped;
				}
				return true;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is Delegate)
			{
				return engine || !(v is Delegate);
			}
			if (depth >= MaxDepth)
			{
				return false;
			}
			if (t.IsArray)
			{
				Array a = (Array)v;
				Type e = t.GetElementType();
				// A multidimensional array is still copied (shallow) in this stub, unlike Unity,
				// which does not serialize such arrays, so there the clone keeps the field's
				// initializer.
				if (a.Rank != 1 || e.IsPrimitive || e.IsEnum || e == typeof(string) || (e.IsValueType && IsEngine(e)))
				{
					r = a.Clone();
					return true;
				}
				Array c = Array.CreateInstance(e, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object item;
					if (!Copy(a.GetValue(i), engine, map, depth + 1, out item))
					{
						return false;
					}
					c.SetValue(item, i);
				}
				r = c;
				return true;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || (engine && v is IDictionary)))
			{
				IDictionary dict = v as IDictionary;
				object c = Activator.CreateInstance(t);
				if (dict != null)
				{
					foreach (DictionaryEntry entry in dict)
					{
						object item;
						if (Copy(entry.Value, engine, map, depth + 1, out item))
						{
							((IDictionary)c).Add(entry.Key, item);
						}
					}
				}
				else
				{
					foreach (object element in (IList)v)
					{
						object item;
						if (!Copy(element, engine, map, depth + 1, out item))
						{
							return false;
						}
						((IList)c).Add(item);
					}
				}
				r = c;
				return true;
			}
			bool system = t.Namespace != null && t.Namespace.StartsWith("System");
			// Every struct is carried over here, one under System such as DateTime as a whole and
			// any other outside this assembly field by field with or without [Serializable],
			// unlike Unity, which serializes neither DateTime nor custom structs lacking
			// [Serializable], so there such fields keep their initializer.
			if (t.IsValueType)
			{
				if (!IsEngine(t) && !system)
				{
					CopyFields(v, v, map, depth + 1);
				}
				return true;
			}
			if (IsEngine(t) || ((t.Attributes & TypeAttributes.Serializable) != 0 && !system))
			{
				r = New(t);
				CopyFields(v, r, map, depth + 1);
				return true;
			}
			return engine;
		}
	}
}
