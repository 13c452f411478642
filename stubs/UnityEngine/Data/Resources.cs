// Stand-in for UnityEngine's Resources (engine not available here): reads the JSON/bytes data under Resources/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] _suffixes = { ".prefab.json", ".json", ".bytes", ".txt" };
		static readonly JsonDocumentOptions _json = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		static readonly Dictionary<string, KeyValuePair<Object, DateTime>> _cache = new Dictionary<string, KeyValuePair<Object, DateTime>>();
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		static readonly Dictionary<Type, Dictionary<string, MemberInfo>> _members = new Dictionary<Type, Dictionary<string, MemberInfo>>();
		static string _root;

		// <AppContext.BaseDirectory>/Resources, else the Resources/ beside Game.csproj above the current directory.
		internal static string root
		{
			get
			{
				if (_root != null)
				{
					return _root;
				}
				_root = Path.Combine(AppContext.BaseDirectory, "Resources");
				for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(_root) && d != null; d = d.Parent)
				{
					if (File.Exists(Path.Combine(d.FullName, "Game.csproj")) && Directory.Exists(Path.Combine(d.FullName, "Resources")))
					{
						_root = Path.Combine(d.FullName, "Resources");
					}
				}
				return _root;
			}
			set { _root = value; _cache.Clear(); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			path = path.Replace('\\', '/').Trim('/');
			foreach (string suffix in _suffixes)
			{
				string file = FindFile(path + suffix);
				if (file != null)
				{
					Object match = Match(LoadFile(file, suffix, type), type);
					if (match != null)
					{
						return match;
					}
				}
			}
			// Unity returns null when no asset matches. This stub instead goes to Placeholder,
			// which builds a concrete type that has a parameterless constructor and caches it per
			// lower-cased path and type name, so repeated loads give the same object.
			return Placeholder(path, type);
		}

		// Every asset in the folder and its subfolders, by path.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(root, path.Trim('/'));
			if (!Directory.Exists(dir))
			{
				T one = Load<T>(path);
				return one != null ? new T[] { one } : new T[0];
			}
			List<string> paths = new List<string>();
			foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
			{
				string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
				string suffix = _suffixes.FirstOrDefault(s => rel.EndsWith(s, StringComparison.OrdinalIgnoreCase));
				if (suffix != null && !paths.Contains(rel.Substring(0, rel.Length - suffix.Length)))
				{
					paths.Add(rel.Substring(0, rel.Length - suffix.Length));
				}
			}
			paths.Sort(StringComparer.Ordinal);
			return paths.Select(p => Load<T>(p)).Where(a => a != null).ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			// The asset is loaded inside this call rather than over later frames as in Unity, so a
			// load error is thrown from here and the request holds its result from the start.
			return new ResourceRequest(Load(path, typeof(T)));
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			// Only forgets the cache entries that hold this very object, so the next Load of its
			// path builds a new one and the old object is left as it is. It also accepts prefab
			// GameObjects, which Unity's UnloadAsset rejects with an error.
			foreach (string key in _cache.Where(p => ReferenceEquals(p.Value.Key, assetToUnload)).Select(p => p.Key).ToList())
			{
				_cache.Remove(key);
			}
		}

		// Forget every loaded asset when the loop is reset (tests start clean).
		static void Reset()
		{
			_cache.Clear();
		}

		// The file under root, matching names without regard to case as Unity does.
		static string FindFile(string relative)
		{
			string found = root;
			string[] parts = relative.Split('/');
			for (int i = 0; i < parts.Length && found != null; i++)
			{
				string next = Path.Combine(found, parts[i]);
				bool last = i == parts.Length - 1;
				if (last ? !File.Exists(next) : !Directory.Exists(next))
				{
					next = !Directory.Exists(found) ? null : (last ? Directory.EnumerateFiles(found) : Directory.EnumerateDirectories(found))
						.FirstOrDefault(f => string.Equals(Path.GetFileName(f), parts[i], StringComparison.OrdinalIgnoreCase));
				}
				found = next;
			}
			return found;
		}

		static Object Match(Object asset, Type type)
		{
			if (asset == null)
			{
				return null;
			}
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			GameObject go = asset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		static Object Cached(string key, DateTime stamp)
		{
			KeyValuePair<Object, DateTime> hit;
			return _cache.TryGetValue(key, out hit) && hit.Value == stamp && hit.Key != null ? hit.Key : null;
		}

		static void Remember(string key, Object asset, DateTime stamp)
		{
			asset.isAsset = true;
			if (_cache.Count == 0)
			{
				PlayerLoop.resetHooks -= Reset;
				PlayerLoop.resetHooks += Reset;
			}
			_cache[key] = new KeyValuePair<Object, DateTime>(asset, stamp);
		}

		static Object LoadFile(string file, string suffix, Type requested)
		{
			string name = Path.GetFileName(file).Substring(0, Path.GetFileName(file).Length - suffix.Length);
			DateTime stamp = File.GetLastWriteTimeUtc(file);
			// Unity's Resources are fixed in the build. Here a cache entry counts only while the
			// file's last write time is unchanged, so a file rewritten on disk is read again into
			// a new object.
			Object asset = Cached(file, stamp);
			if (asset != null)
			{
				return asset;
			}
			if (!suffix.EndsWith(".json"))
			{
				asset = new TextAsset(File.ReadAllBytes(file));
				asset.name = name;
				Remember(file, asset, stamp);
				return asset;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(file), _json))
				{
					if (suffix == ".prefab.json")
					{
						// Build the whole tree first, so "./" references can be resolved while fields are set.
						List<KeyValuePair<Component, JsonElement>> parts = new List<KeyValuePair<Component, JsonElement>>();
						GameObject go = Build(doc.RootElement, name, parts);
						Remember(file, go, stamp);
						foreach (KeyValuePair<Component, JsonElement> part in parts)
						{
							Fill(part.Key, part.Value, go);
						}
						return go;
					}
					Type type = doc.RootElement.TryGetProperty("$type", out JsonElement t) ? FindType(t.GetString()) : requested;
					if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
					{
						throw new InvalidDataException("unknown or unusable \"$type\"");
					}
					asset = (Object)New(type);
					asset.name = name;
					Remember(file, asset, stamp);
					Fill(asset, doc.RootElement, null);
					if (asset is ScriptableObject)
					{
						ScriptableObject.Enable((ScriptableObject)asset);
					}
					return asset;
				}
			}
			catch (Exception e)
			{
				_cache.Remove(file);
				throw new InvalidDataException(file + ": " + e.Message, e);
			}
		}

		static Object Placeholder(string path, Type type)
		{
			if (type == typeof(Object) || type.IsAbstract || type == typeof(GameObject) || type == typeof(TextAsset)
				|| typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type)
				|| type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				return null;
			}
			string key = path.ToLowerInvariant() + "|" + type.FullName;
			Object asset = Cached(key, default(DateTime));
			if (asset == null)
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = path.Substring(path.LastIndexOf('/') + 1);
				Remember(key, asset, default(DateTime));
			}
			return asset;
		}

		static GameObject Build(JsonElement e, string name, List<KeyValuePair<Component, JsonElement>> parts)
		{
			JsonElement v;
			GameObject go = GameObject.CreateAsset(e.TryGetProperty("name", out v) ? v.GetString() : name);
			if (e.TryGetProperty("layer", out v))
			{
				go.layer = v.GetInt32();
			}
			if (e.TryGetProperty("tag", out v))
			{
				go.tag = v.GetString();
			}
			HashSet<Component> claimed = new HashSet<Component>();
			if (e.TryGetProperty("components", out v))
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					Type type = c.TryGetProperty("$type", out JsonElement t) ? FindType(t.GetString()) : null;
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogWarning("Resources: prefab " + go.name + " names an unknown component " + c.GetRawText());
						continue;
					}
					// Reuse the Transform, or a component that RequireComponent already added.
					Component comp = type.IsInstanceOfType(go.transform) ? go.transform : go.GetComponent(type);
					if (comp == null || comp.GetType() != type || claimed.Contains(comp))
					{
						comp = go.AddComponent(type);
					}
					claimed.Add(comp);
					parts.Add(new KeyValuePair<Component, JsonElement>(comp, c));
				}
			}
			if (e.TryGetProperty("children", out v))
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					Build(c, "GameObject", parts).transform.SetParent(go.transform, false);
				}
			}
			if (e.TryGetProperty("active", out v) && !v.GetBoolean())
			{
				go.SetActive(false);
			}
			return go;
		}

		// "." is the prefab root, "./A/B" a descendant by names.
		static Object Local(GameObject prefab, string path, Type type)
		{
			GameObject go = prefab;
			foreach (string part in path.Substring(1).Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				GameObject next = null;
				foreach (Transform child in go.transform)
				{
					if (child.gameObject.name == part)
					{
						next = child.gameObject;
						break;
					}
				}
				if (next == null)
				{
					Debug.LogWarning("Resources: prefab " + prefab.name + " has no " + path);
					return null;
				}
				go = next;
			}
			return Match(go, type);
		}

		static void Fill(object target, JsonElement e, GameObject prefab)
		{
			foreach (JsonProperty p in e.EnumerateObject())
			{
				MemberInfo m = p.Name.StartsWith("$") ? null : Member(target.GetType(), p.Name);
				FieldInfo f = m as FieldInfo;
				PropertyInfo pi = m as PropertyInfo;
				if (f != null)
				{
					f.SetValue(target, Value(p.Value, f.FieldType, f.FieldType.IsValueType ? f.GetValue(target) : null, prefab));
				}
				else if (pi != null)
				{
					pi.SetValue(target, Value(p.Value, pi.PropertyType, pi.PropertyType.IsValueType && pi.CanRead ? pi.GetValue(target) : null, prefab));
				}
			}
		}

		// A serialized field by name, else a public settable property (Transform, Collider, Rect values...).
		static MemberInfo Member(Type type, string name)
		{
			Dictionary<string, MemberInfo> members;
			if (!_members.TryGetValue(type, out members))
			{
				members = new Dictionary<string, MemberInfo>();
				foreach (FieldInfo f in SerializedFields.Of(type))
				{
					members.TryAdd(f.Name, f);
				}
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
				{
					if (p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
					{
						members.TryAdd(p.Name, p);
					}
				}
				_members[type] = members;
			}
			MemberInfo m;
			return members.TryGetValue(name, out m) ? m : null;
		}

		// A JSON value as JsonUtility would read it into a field of this type.
		static object Value(JsonElement v, Type type, object old, GameObject prefab)
		{
			if (v.ValueKind == JsonValueKind.Null)
			{
				return old;
			}
			// Unlike JsonUtility, an Object reference is read from a path string, found inside the
			// prefab for "." paths or loaded through Load otherwise.
			if (typeof(Object).IsAssignableFrom(type))
			{
				string path = v.ValueKind == JsonValueKind.String ? v.GetString() : "";
				if (path == "")
				{
					return null;
				}
				return prefab != null && (path == "." || path.StartsWith("./")) ? Local(prefab, path, type) : Load(path, type);
			}
			if (type == typeof(string))
			{
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			}
			if (type == typeof(bool))
			{
				return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
			}
			if (type.IsEnum)
			{
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
			}
			if (type.IsPrimitive)
			{
				return Convert.ChangeType(v.TryGetInt64(out long l) ? l : v.GetDouble(), type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(LayerMask) && v.ValueKind == JsonValueKind.Number)
			{
				return new LayerMask { value = v.GetInt32() };
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				if (v.ValueKind != JsonValueKind.Array)
				{
					return old;
				}
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = type.IsArray ? Array.CreateInstance(element, v.GetArrayLength()) : (IList)Activator.CreateInstance(type);
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray())
				{
					object value = Value(item, element, null, prefab);
					if (type.IsArray)
					{
						list[i++] = value;
					}
					else
					{
						list.Add(value);
					}
				}
				return list;
			}
			if (v.ValueKind != JsonValueKind.Object)
			{
				return old;
			}
			// A [Serializable] class or struct: a fresh class value (its initializers run), a struct merged into the old one.
			Type actual = type;
			// JsonUtility has no "$type" choice of subclass. Here the named type is used only when
			// it can be assigned to the declared type, else the declared type is built.
			if (v.TryGetProperty("$type", out JsonElement t) && FindType(t.GetString()) != null && type.IsAssignableFrom(FindType(t.GetString())))
			{
				actual = FindType(t.GetString());
			}
			object obj = actual.IsValueType && old != null ? old : New(actual);
			if (obj != null)
			{
				Fill(obj, v, prefab);
			}
			return obj;
		}

		static object New(Type type)
		{
			if (type.IsAbstract || type.IsInterface)
			{
				return null;
			}
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// A class named by "$type": full name, else a UnityEngine type or any loaded type with that name.
		internal static Type FindType(string name)
		{
			Type type = null;
			if (name == null || _types.TryGetValue(name, out type))
			{
				return type;
			}
			try
			{
				Assembly.Load("Game");
			}
			catch (Exception)
			{
			}
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			type = assemblies.Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI." + name)).FirstOrDefault(x => x != null);
			foreach (Assembly a in assemblies)
			{
				if (type != null || a.FullName.StartsWith("System") || a.FullName.StartsWith("Microsoft"))
				{
					continue;
				}
				try
				{
					type = a.GetTypes().FirstOrDefault(x => x.Name == name);
				}
				catch (ReflectionTypeLoadException)
				{
				}
			}
			_types[name] = type;
			return type;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		readonly Object _asset;

		internal ResourceRequest(Object asset)
		{
			_asset = asset;
		}

		public Object asset
		{
			get { return _asset; }
		}
	}
}
