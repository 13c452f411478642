// Stand-in for UnityEngine's PlayerPrefs (engine not available here): a JSON file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values;
		static string _file;

		// Read lazily from the current persistentDataPath.
		static Dictionary<string, object> values
		{
			get
			{
				if (_values != null)
				{
					return _values;
				}
				_values = new Dictionary<string, object>();
				PlayerLoop.resetHooks -= Reload;
				PlayerLoop.resetHooks += Reload;
				_file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (File.Exists(_file))
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(_file)))
					{
						foreach (JsonProperty p in doc.RootElement.GetProperty("ints").EnumerateObject())
						{
							_values[p.Name] = p.Value.GetInt32();
						}
						foreach (JsonProperty p in doc.RootElement.GetProperty("floats").EnumerateObject())
						{
							_values[p.Name] = p.Value.GetSingle();
						}
						foreach (JsonProperty p in doc.RootElement.GetProperty("strings").EnumerateObject())
						{
							_values[p.Name] = p.Value.GetString();
						}
					}
				}
				return _values;
			}
		}

		// Drop the store (also on PlayerLoop.Reset); the next call reads the file under the current GAME_DATA_DIR.
		internal static void Reload()
		{
			_values = null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		// Every change is written at once; Save writes again.
		public static void Save()
		{
			Dictionary<string, Dictionary<string, object>> file = new Dictionary<string, Dictionary<string, object>>
			{
				{ "ints", values.Where(p => p.Value is int).ToDictionary(p => p.Key, p => p.Value) },
				{ "floats", values.Where(p => p.Value is float).ToDictionary(p => p.Key, p => p.Value) },
				{ "strings", values.Where(p => p.Value is string).ToDictionary(p => p.Key, p => p.Value) },
			};
			Directory.CreateDirectory(Path.GetDirectoryName(_file));
			File.WriteAllText(_file, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
		}

		static void Set(string key, object value)
		{
			values[key] = value;
			// Unity keeps changes in memory until Save or a clean quit; this stub rewrites the
			// whole file on every set.
			Save();
		}
	}
}
