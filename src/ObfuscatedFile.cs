/*
 * Keeps typed key-value save data in dictionaries whose keys are LorviRo hashes of the caller's
 * keys, loaded from and saved to a binary file under the persistent data path. Each int is stored
 * XORed with a random value kept beside it. Each Set also records a hash of the value's text, and
 * Get returns the default when that hash is missing or does not match. Longs, floats, uints, bools
 * and dates are reduced to ints or longs. Setters only change memory and mark it dirty; Save
 * writes a temp file and then replaces the main file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ObfuscatedFile : SaveFile 
{
	/// <summary>
	/// Overlaps a long with its two int halves, so a long is stored as two int entries and rebuilt
	/// bit for bit.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	private struct IntLongUnion
	{
	   [FieldOffset(0)] public long  l;
	   [FieldOffset(0)] public int i0;
	   [FieldOffset(4)] public int i1;
	};

	/// <summary>
	/// Reinterprets the same 32 bits as an int, float or uint, so floats and uints reuse the int
	/// storage unchanged.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	private struct IntUnion
	{
	   [FieldOffset(0)] public int   i;
	   [FieldOffset(0)] public float f;
	   [FieldOffset(0)] public uint  u;
	};

	protected string 						_filePath;
	protected string 						_tempPath;

	protected bool 							_dirty;
	
	/// <summary>
	/// Per-session caches keyed by the plain key. A hit answers Get at once and lets Set skip an
	/// unchanged value.
	/// </summary>
	protected Dictionary<string, int> 		_loadedInts;
	protected Dictionary<string, long> 		_loadedLongs;
	protected Dictionary<string, string> 	_loadedStrings;
	
	
	/// <summary>
	/// Persisted data, keyed by hashed names.
	/// </summary>
	protected Dictionary<string, int> 		_intValues;
	protected Dictionary<string, string> 	_stringValues;
	protected Dictionary<string, string> 	_hashValues;
	
	public int versionNumber;
	
	public ObfuscatedFile(string name)
	{
        
		_loadedInts 	= new Dictionary<string, int>();
		_loadedLongs 	= new Dictionary<string, long>();
		_loadedStrings 	= new Dictionary<string, string>();
		
		
		// The file names are hashes of name, with a suffix added for the temp copy.
		_filePath = Application.persistentDataPath + "/" + LorviRo.GetHash(name) + ".txt";
		_tempPath = Application.persistentDataPath + "/" + LorviRo.GetHash(name + "_temp") + ".txt";
		
		FileInfo fi = new FileInfo(_filePath);
		if(fi.Exists == false)
		{
			_intValues 		= new Dictionary<string, int>();
			_stringValues 	= new Dictionary<string, string>();
			_hashValues 	= new Dictionary<string, string>();
		}
		else
		{
			// Read order mirrors Save: the version and timestamp are read and discarded, then come
			// three count-prefixed sections of ints, strings and hashes.
			using(BinaryReader br = new BinaryReader(new FileStream(_filePath, FileMode.Open, FileAccess.Read)))
			{
				// read version number
				br.ReadInt32();
	            
				// read ticks
				br.ReadInt64();
				
				// read int values
				int count = br.ReadInt32();
				_intValues = new Dictionary<string, int>(count);
				for(int i = 0; i < count; ++i)
				{
					_intValues.Add(br.ReadString(), br.ReadInt32());
				}
				
				// read string values		
				count = br.ReadInt32();
				_stringValues = new Dictionary<string, string>(count);
				for(int i = 0; i < count; ++i)
				{
					_stringValues.Add(br.ReadString(), br.ReadString());
				}
				
				// read hashes
				count = br.ReadInt32();
				_hashValues = new Dictionary<string, string>(count);
				for(int i = 0; i < count; ++i)
				{
					_hashValues.Add(br.ReadString(), br.ReadString());
				}
				
				br.Close();
			}
		}
	}


	public override void Save ()
	{
		// Nothing is written unless a setter or Clear has changed data since the last Save.
		if (_dirty == false) return;
		_dirty = false;
			
		
		// Writing to the temp path first means the main file is deleted only after a complete new
		// copy exists.
		using(BinaryWriter bw = new BinaryWriter(new FileStream(_tempPath, FileMode.Create, FileAccess.Write)))
		{
			// write version number
			bw.Write(versionNumber);
			
			// write ticks
			bw.Write(DateTime.UtcNow.Ticks);
			
			// write int values
			bw.Write(_intValues.Count);
			foreach(KeyValuePair<string, int> pair in _intValues)
			{
				bw.Write(pair.Key);
				bw.Write(pair.Value);
			}

			// write string values		
			bw.Write(_stringValues.Count);
			foreach(KeyValuePair<string, string> pair in _stringValues)
			{
				bw.Write(pair.Key);
				// A null string goes out as empty, which its stored hash also matches.
				bw.Write(pair.Value ?? "");
			}
			
			// write hashes
			bw.Write(_hashValues.Count);
			foreach(KeyValuePair<string, string> pair in _hashValues)
			{
				bw.Write(pair.Key);
				bw.Write(pair.Value);
			}
			
			bw.Close();
		}
	
		// replace existing file
		FileInfo tempFileInfo = new FileInfo(_tempPath);
		// FileInfo.MoveTo fails when the target exists, so the old file is deleted first.
		if(tempFileInfo.Exists)
		{
			var fileToDelete = new FileInfo(_filePath);
			if (fileToDelete.Exists)
				fileToDelete.Delete();
			
			tempFileInfo.MoveTo(_filePath);
		}
	}
	
	/* GETTERS AND SETTERS */
	public override string GetString(string key, string returnDefault = null)
	{
		// Cached results come back without a second hash check.
		if(_loadedStrings.ContainsKey(key)) return _loadedStrings[key];
		
		string str = GetStringValue(key, returnDefault);
		// A value equal to the default skips the check, so a missing key returns the default. A
		// stored value whose hash is absent or different also becomes the default, and that result
		// is cached.
		if(str != returnDefault && CheckHashValue(key, str) == false) str = returnDefault;
		_loadedStrings.Add(key, str);
		return str;
	}
	
	public override void SetString(string key, string val)
	{
		bool inLoadedStrings = _loadedStrings.ContainsKey(key);
		// Setting the cached value again leaves the data untouched and not dirty.
		if(inLoadedStrings && _loadedStrings[key] == val) return;
		
		SetStringValue(key, val);
		SetHashValue(key, val);
		
		if(inLoadedStrings) 
			_loadedStrings[key] = val;
		else
			_loadedStrings.Add(key, val);
	}
	
	
	
	public override int GetInt(string key, int returnDefault = 0)
	{
		if(_loadedInts.ContainsKey(key))
		{
			return _loadedInts[key];
		}
		
		int intVal = GetIntValue(key, returnDefault);
		// Same rule as strings: with default 0, a stored 5 whose recorded hash does not match the
		// hash of "5" returns 0.
		if(intVal != returnDefault && CheckHashValue(key, intVal.ToString()) == false) 
		{
			intVal = returnDefault;
		}
		_loadedInts.Add(key, intVal);
		return intVal;
	}
	
	public override void SetInt(string key, int val)
	{
		bool inLoadedInts = _loadedInts.ContainsKey(key);
		if(inLoadedInts && _loadedInts[key] == val)
		{
			return;
		}
		
		SetIntValue(key, val);
		SetHashValue(key, val.ToString());
		
		if(inLoadedInts)
		{
			_loadedInts[key] = val;
		}
		else
		{
			_loadedInts.Add(key, val);
		}
	}
	
	
	public override long GetLong(string key, long returnDefault = 0L)
	{
		if(_loadedLongs.ContainsKey(key)) return _loadedLongs[key];
		
		// The default seeds both halves, so a missing half keeps the default's bits. Each half is
		// decoded on its own under key_i0 and key_i1, while the hash covers the whole long's
		// decimal text under the plain key.
		IntLongUnion hack 				= new IntLongUnion();
		hack.l 							= returnDefault;
		hack.i0 						= GetIntValue(key + "_i0", hack.i0);
		hack.i1 						= GetIntValue(key + "_i1", hack.i1);
		long val 						= hack.l;
		if(val != returnDefault && CheckHashValue(key, val.ToString()) == false) val = returnDefault;
		_loadedLongs.Add(key, val);
		return val;
	}
	
	public override void SetLong(string key, long val)
	{
		bool inLoadedLongs = _loadedLongs.ContainsKey(key);
		if(inLoadedLongs && _loadedLongs[key] == val) return;
		
		IntLongUnion hack 				= new IntLongUnion();
		hack.l							= val;
		SetIntValue(key + "_i0", hack.i0);
		SetIntValue(key + "_i1", hack.i1);
		SetHashValue(key, val.ToString());
		
		if(inLoadedLongs) 
			_loadedLongs[key] = val;
		else
			_loadedLongs.Add(key, val);
	}
	
	
	
	public override float GetFloat(string key, float returnDefault = 0f) 
	{
		// The default's bits pass through GetInt, so a missing key returns the float default
		// exactly.
		IntUnion hack 			= new IntUnion();
		hack.f					= returnDefault;
		hack.i					= GetInt(key, hack.i);
		return hack.f;
	}
	
	public override void SetFloat(string key, float val)
	{
		IntUnion hack 			= new IntUnion();
		hack.f					= val;
		SetInt(key, hack.i);
	}
	
	
	
	public override uint GetUInt(string key, uint returnDefault = 0)
	{
		IntUnion hack 			= new IntUnion();
		hack.u					= returnDefault;
		hack.i					= GetInt(key, hack.i);
		return hack.u;
	}
	
	public override void SetUInt(string key, uint val)
	{
		IntUnion hack 			= new IntUnion();
		hack.u					= val;
		SetInt(key, hack.i);
	}
	
	
	
	public override bool GetBool(string key, bool returnDefault = false)
	{
		// Only a stored 1 reads as true; any other stored int reads as false.
		return GetInt(key, returnDefault == false ? 0 : 1) == 1;
	}
	
	public override void SetBool(string key, bool val)
	{
		SetInt(key, val == false ? 0 : 1);
	}


	public override DateTime GetDateTime(string key, DateTime returnDefault)
	{
		// Zero ticks count as unset, so storing DateTime.MinValue reads back as the default.
		long l = GetLong(key, 0L);
		if (l==0) return returnDefault;
		return new DateTime(l);
	}


	public override void SetDateTime(string key, DateTime val)
	{
		SetLong(key, val.Ticks);
	}

	/// <summary>
	/// Clear sets _dirty, so a Save call right after Clear writes the empty file.
	/// </summary>
	public void Clear()
	{
		// The caches are cleared too, so Get cannot return values that were removed from storage.
		_dirty = true;
		_loadedInts.Clear();
		_loadedLongs.Clear();
		_loadedStrings.Clear();
		
		_intValues.Clear();
		_stringValues.Clear();
		_hashValues.Clear();
	}
	
	protected int GetIntValue(string key, int returnDefault)
	{
		string hashedKey 		= LorviRo.GetHash(key);
		if(_intValues.ContainsKey(hashedKey) == false) 
		{
			return returnDefault;
		}
		// Both the encoded value and its XOR key must be present. For example, 6 stored with key 3
		// is kept as 5, and 5 XOR 3 gives 6 back.
		string hashedZKey		= LorviRo.GetHash(key + "_zK");
		if(_intValues.ContainsKey(hashedZKey) == false) 
		{
			return returnDefault;
		}

		int encryptedVal 		= _intValues[hashedKey];
		int key2 				= _intValues[hashedZKey];
		int val 				= encryptedVal ^ key2;

		return val;
	}
	
	protected void SetIntValue(string key, int val)
	{
		string hashedKey 		= LorviRo.GetHash(key);
		string hashedZKey		= LorviRo.GetHash(key + "_zK");
		// A fresh random key is drawn on every write, so the stored int changes even when the
		// value does not.
		int key2 				= UnityEngine.Random.Range(0,99999999);
		int encryptedVal 		= val ^ key2;
		
		if(_intValues.ContainsKey(hashedKey))
		{
			_intValues[hashedKey] = encryptedVal;
		}
		else
		{
			_intValues.Add(hashedKey, encryptedVal);
		}
		
		if(_intValues.ContainsKey(hashedZKey))
		{
			_intValues[hashedZKey] = key2;
		}
		else
		{
			_intValues.Add(hashedZKey, key2);
		}
		
		_dirty = true;
	}
	
	
	
	protected string GetStringValue(string key, string returnDefault)
	{
		string hashedKey 		= LorviRo.GetHash(key);
		if(_stringValues.ContainsKey(hashedKey) == false) return returnDefault;
		string val 				= _stringValues[hashedKey];
		return val;
	}
	
	protected void SetStringValue(string key, string val)
	{
		string hashedKey 		= LorviRo.GetHash(key);
		
		if(_stringValues.ContainsKey(hashedKey))
			_stringValues[hashedKey] = val;
		else
			_stringValues.Add(hashedKey, val);
		
		_dirty = true;
	}
	
	
	
	protected void SetHashValue(string key, string val)
	{
		// Hash entries do not set _dirty themselves; they reach disk because every caller also
		// calls a value setter.
		string hashedKey 		= LorviRo.GetHash(key + "_deez");
		if(_hashValues.ContainsKey(hashedKey))
			_hashValues[hashedKey] = LorviRo.GetHash(val + "_hashington");
		else
			_hashValues.Add(hashedKey, LorviRo.GetHash(val + "_hashington"));
	}
	
	protected bool CheckHashValue(string key, string val)
	{
		string hashedKey 		= LorviRo.GetHash(key + "_deez");
		// A key with no recorded hash fails the check, so a value stored without one reads back as
		// the default.
		if(_hashValues.ContainsKey(hashedKey) == false) return false;
		if(LorviRo.GetHash(val + "_hashington") != _hashValues[hashedKey]) return false;
		
		return true;
	}
}
