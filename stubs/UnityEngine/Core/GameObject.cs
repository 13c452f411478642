// Stand-in for UnityEngine's GameObject (engine not available here): components, activation, lookup, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> _components = new List<Component>();
		[NonSerialized] internal Transform _transform;
		[NonSerialized] internal bool _activeSelf = true;
		[NonSerialized] internal bool _keepOnLoad;
		[NonSerialized] internal string _tag = "Untagged";
		[NonSerialized] int _layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false, typeof(Transform))
		{
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset, Type transformType)
		{
			_name = name;
			isAsset = asset;
			_transform = (Transform)Activator.CreateInstance(transformType, true);
			Attach(_transform);
			if (!asset)
			{
				PlayerLoop.s_objects.Add(this);
			}
		}

		// A prefab asset: outside the scene, never called back; Instantiate makes live copies of it.
		internal static GameObject CreateAsset(string name)
		{
			return new GameObject(name, true, typeof(Transform));
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer
		{
			get { return _layer; }
			// Any int is stored in this stub, unlike Unity, which accepts only layers 0 to 31 and
			// logs an error for any other value.
			set { _layer = value; }
		}

		/// <summary>
		/// The setter and CompareTag accept any string in this stub, unlike Unity, which reports an
		/// error for a tag not defined in the Tag Manager.
		/// </summary>
		public string tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return _tag == tag;
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform._parent == null || _transform._parent._go.activeInHierarchy); }
		}

		[Obsolete("use activeSelf / SetActive")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed)
			{
				return;
			}
			List<GameObject> was = activeInHierarchy ? PlayerLoop.ActiveTree(this) : null;
			_activeSelf = value;
			PlayerLoop.HierarchyChanged(this, was);
		}

		internal void Attach(Component c)
		{
			c._go = this;
			c.isAsset = isAsset;
			_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isAsset)
			{
				mb._messages = ScriptMethods.Of(mb.GetType());
				PlayerLoop.s_behaviours.Add(mb);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Required components first; Awake/OnEnable at once when the object is active in the scene.
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
				{
					ReplaceTransform(new RectTransform());
				}
				return componentType.IsInstanceOfType(_transform) ? _transform : null;
			}
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: cannot add " + componentType.Name + " to " + _name);
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (!isAsset && activeInHierarchy)
			{
				PlayerLoop.Wake(c);
			}
			return c;
		}

		void ReplaceTransform(Transform t)
		{
			Transform old = _transform;
			t._localPosition = old._localPosition;
			t._localRotation = old._localRotation;
			t._localScale = old._localScale;
			t._parent = old._parent;
			if (t._parent != null)
			{
				t._parent._children[t._parent._children.IndexOf(old)] = t;
			}
			t._children.AddRange(old._children);
			foreach (Transform child in t._children)
			{
				child._parent = t;
			}
			t._go = this;
			t.isAsset = isAsset;
			t._awoken = old._awoken;
			_components[0] = t;
			_transform = t;
			old._destroyed = true;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(typeof(T), list, false, true);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				Collect(typeof(T), list, true, includeInactive);
			}
			return list.ToArray();
		}

		void Collect<T>(Type type, List<T> list, bool children, bool includeInactive)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c))
				{
					list.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (Transform child in _transform._children)
				{
					if (includeInactive || child._go._activeSelf)
					{
						child._go.Collect(type, list, true, includeInactive);
					}
				}
			}
		}

		// Active objects only; "a/b/c" walks the hierarchy from an object named "a" ("/a/b" from a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			string first = rooted ? parts[1] : parts[0];
			string rest = string.Join("/", parts, rooted ? 2 : 1, parts.Length - (rooted ? 2 : 1));
			foreach (GameObject go in PlayerLoop.s_objects)
			{
				if (go._destroyed || go._name != first || (rooted && go._transform._parent != null) || !go.activeInHierarchy)
				{
					continue;
				}
				Transform t = rest.Length > 0 ? go._transform.Find(rest) : go._transform;
				if (t != null && t._go.activeInHierarchy)
				{
					return t._go;
				}
			}
			return null;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!ScriptMethods.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}
	}
}
