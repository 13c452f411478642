// Stand-in for the localization library's Language and LanguageCode (string tables read from Resources/Languages/<code>.txt, a JSON object key -> text).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public enum LanguageCode
{
	English,
	French
}

public static class Language
{
	static readonly string[] _fileCodes = { "en", "fr" };
	static readonly Dictionary<LanguageCode, Dictionary<string, string>> _tables = new Dictionary<LanguageCode, Dictionary<string, string>>();
	static LanguageCode _current = LanguageCode.English;

	public static LanguageCode CurrentLanguage()
	{
		return _current;
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		_current = code;
	}

	// Takes the table's file code ("en") or the enum name ("English").
	public static void SwitchLanguage(string code)
	{
		for (int i = 0; i < _fileCodes.Length; i++)
		{
			LanguageCode c = (LanguageCode)i;
			if (string.Equals(code, _fileCodes[i], StringComparison.OrdinalIgnoreCase) || string.Equals(code, c.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				_current = c;
				return;
			}
		}
		Debug.LogWarning("Language: unknown language code " + code);
	}

	// Current language, then English, then the key itself.
	public static string Get(string key)
	{
		if (key == null)
			return null;

		string text;
		if (Table(_current).TryGetValue(key, out text) || Table(LanguageCode.English).TryGetValue(key, out text))
			return text;
		return key;
	}

	static Dictionary<string, string> Table(LanguageCode code)
	{
		Dictionary<string, string> table;
		if (_tables.TryGetValue(code, out table))
			return table;

		table = new Dictionary<string, string>();
		int index = (int)code;
		TextAsset asset = index >= 0 && index < _fileCodes.Length ? Resources.Load<TextAsset>("Languages/" + _fileCodes[index]) : null;
		if (asset != null && !string.IsNullOrEmpty(asset.text))
		{
			try
			{
				table = JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
			}
			catch (JsonException e)
			{
				Debug.LogError("Language: bad string table " + _fileCodes[index] + ": " + e.Message);
			}
		}
		_tables[code] = table;
		return table;
	}
}
