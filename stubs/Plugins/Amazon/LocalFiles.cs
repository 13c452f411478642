// Plugin-side helper, not an AWS type: the JSON files under Application.persistentDataPath that stand for the AWS services' storage.
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Amazon.Runtime
{
	internal static class LocalFiles
	{
		public static string PathOf(string service, string name)
		{
			return Path.Combine(Application.persistentDataPath, "AWS", service, name + ".json");
		}

		public static T Read<T>(string path) where T : new()
		{
			if (!File.Exists(path))
				return new T();
			return JsonSerializer.Deserialize<T>(File.ReadAllText(path)) ?? new T();
		}

		public static void Write<T>(string path, T value)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(value, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
