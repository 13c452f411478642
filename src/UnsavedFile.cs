/*
 * Keeps save data in memory only. Every value is stored as text in a dictionary and converted by
 * the typed getters and setters. Save does nothing, so no data outlives the object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class UnsavedFile : SaveFile {
	protected Dictionary<string,string> _values;

	public UnsavedFile() {
		_values = new Dictionary<string, string>();
	}

	/// <summary>
	/// Uses the given dictionary itself, so writes through this file also appear in the caller's
	/// dictionary.
	/// </summary>
	public UnsavedFile(Dictionary<string, string> data) {
		_values = data;
	}

	public override void Save () {
		// no-op
	}

	public override string GetString(string key, string returnDefault = null) {
		if (_values.ContainsKey(key)) return _values[key];
		return returnDefault;
	}

	/// <summary>
	/// Adds the key if it is missing and overwrites it otherwise, so each key holds one value.
	/// </summary>
	public override void SetString(string key, string val) {
		if (_values.ContainsKey(key)) {
			_values[key] = val;
		} else {
			_values.Add(key, val);
		}
	}

	/// <summary>
	/// If the stored text does not parse as the requested type, this throws instead of returning
	/// the default.
	/// </summary>
	public override int GetInt(string key, int returnDefault = 0) {
		if (_values.ContainsKey(key)) return int.Parse(_values[key]);
		return returnDefault;
	}

	/// <summary>
	/// Integers are formatted with the current culture, unlike floats.
	/// </summary>
	public override void SetInt(string key, int val) {
		if (_values.ContainsKey(key)) {
			_values[key] = val.ToString();
		} else {
			_values.Add(key, val.ToString());
		}
	}

	public override long GetLong(string key, long returnDefault = 0) {
		if (_values.ContainsKey(key)) return long.Parse(_values[key]);
		return returnDefault;
	}

	public override void SetLong(string key, long val) {
		if (_values.ContainsKey(key)) {
			_values[key] = val.ToString();
		} else {
			_values.Add(key, val.ToString());
		}
	}

	public override float GetFloat(string key, float returnDefault = 0) {
		// Float text is written and parsed in the invariant culture, as the synced file does.
		if (_values.ContainsKey(key)) return float.Parse(_values[key], CultureInfo.InvariantCulture);
		return returnDefault;
	}

	public override void SetFloat(string key, float val) {
		if (_values.ContainsKey(key)) {
			_values[key] = val.ToString(CultureInfo.InvariantCulture);
		} else {
			_values.Add(key, val.ToString(CultureInfo.InvariantCulture));
		}
	}

	public override uint GetUInt(string key, uint returnDefault = 0) {
		if (_values.ContainsKey(key)) return uint.Parse(_values[key]);
		return returnDefault;
	}

	public override void SetUInt(string key, uint val) {
		if (_values.ContainsKey(key)) {
			_values[key] = val.ToString();
		} else {
			_values.Add(key, val.ToString());
		}
	}

	public override bool GetBool(string key, bool returnDefault = false) {
		if (_values.ContainsKey(key)) return bool.Parse(_values[key]);
		return returnDefault;
	}

	/// <summary>
	/// bool.ToString writes True or False, which bool.Parse reads back whatever the case.
	/// </summary>
	public override void SetBool(string key, bool val) {
		if (_values.ContainsKey(key)) {
			_values[key] = val.ToString();
		} else {
			_values.Add(key, val.ToString());
		}
	}

	/// <summary>
	/// The value is stored as ticks, so a DateTime read back has Kind Unspecified whatever Kind was
	/// saved.
	/// </summary>
	public override DateTime GetDateTime(string key, DateTime returnDefault) {
		if (_values.ContainsKey(key)) return new DateTime(long.Parse(_values[key]));
		return returnDefault;
	}

	public override void SetDateTime(string key, DateTime val) {
		if (_values.ContainsKey(key)) {
			_values[key] = val.Ticks.ToString();
		} else {
			_values.Add(key, val.Ticks.ToString());
		}
	}
}
