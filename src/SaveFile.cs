/*
 * Abstract key-value store for saved data. The typed getters return the supplied default when a
 * key is missing, the setters write a value under a key, and Save persists whatever the subclass
 * holds.
 */
using System;

public abstract class SaveFile {
	public abstract void Save ();
	public abstract string GetString(string key, string returnDefault = null);
	public abstract void SetString(string key, string val);
	public abstract int GetInt(string key, int returnDefault = 0);
	public abstract void SetInt(string key, int val);
	public abstract long GetLong(string key, long returnDefault = 0);
	public abstract void SetLong(string key, long val);
	public abstract float GetFloat(string key, float returnDefault = 0);
	public abstract void SetFloat(string key, float val);
	public abstract uint GetUInt(string key, uint returnDefault = 0);
	public abstract void SetUInt(string key, uint val);
	public abstract bool GetBool(string key, bool returnDefault = false);
	public abstract void SetBool(string key, bool val);
	/// <summary>
	/// Unlike the other getters, the DateTime default has no preset value and must be passed by the
	/// caller.
	/// </summary>
	public abstract DateTime GetDateTime(string key, DateTime returnDefault);
	public abstract void SetDateTime(string key, System.DateTime val);
}
