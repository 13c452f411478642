/*
 * Keeps per-level update data in a dictionary backed by a binary cache file in the persistent data
 * path. Initialize builds the dictionary once and fills it from the cache if present. A downloaded
 * file is merged into it, the full set is written to a temp file and moved over the cache, and the
 * stored success callback then runs. Both files hold an Int32 version, an Int32 count and, per
 * level, a UInt16 id, UInt16 version and float modifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LevelUpdater
{
	public const int fileVersion = 1;
	public const int cachedVersion = 1;

	public const string cachedDataPath = "level_data.txt";
	protected static string _dataPath;

	public const string cachedDataTempPath = "level_data_temp.txt";
	protected static string _tempDataPath;

	protected static Dictionary<int, LevelUpdateData> _levelData;

	protected static Action _onDataLoadSuccess;
	protected static Action _onDataLoadFail;

	protected static bool _initialized = false;

	public static void Initialize()
	{
		if (_initialized)
		{
			return;
		}
		_initialized = true;

		_dataPath = Application.persistentDataPath + '/' + cachedDataPath;
		_tempDataPath = Application.persistentDataPath + '/' + cachedDataTempPath;
		
		_levelData = new Dictionary<int, LevelUpdateData>(1000);
		FileInfo fileInfo = new FileInfo(_dataPath);
		if (!fileInfo.Exists)
		{
            return;
		}

		using (BinaryReader reader = new BinaryReader(new FileStream(_dataPath, FileMode.Open, FileAccess.Read))) {
			int version = reader.ReadInt32();
			int count = reader.ReadInt32();
			for (int i = 0; i<count; i++)
			{
				int id = reader.ReadUInt16();
				// Add throws if the same id appears twice in the file.
				_levelData.Add(id, new LevelUpdateData(id, reader));
			}
		}
	}

	public static void UpdateLevelData(System.Action success, System.Action fail)
	{
        if (success != null)
        {
            success();
            return;
        }

        _onDataLoadSuccess = success;
		_onDataLoadFail = fail;
        LevelServerUpdate.LoadFile(OnLoadLevelData, OnLoadLevelDataFailed);
	}
	
	public static LevelUpdateData GetLevelData(int id)
	{
		// Returns null before Initialize has run or for an id with no data.
		if (_levelData == null || !_levelData.ContainsKey(id))
		{
			return null;
		}
		return _levelData[id];
	}

	protected static void OnLoadLevelData(byte[] data)
	{
		using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
		{
			int version = reader.ReadInt32();
			// A file of any version other than 1 is rejected through the fail path and nothing is
			// merged.
			if (version != fileVersion)
			{
				Debug.LogWarning("Incorrect version");
				OnLoadLevelDataFailed();
				return;
			}
			int count = reader.ReadInt32();
			for(int i = 0; i<count; i++)
			{
				int id = reader.ReadUInt16();
				// Relies on Initialize having created the dictionary; known ids keep their data
				// unless the record's version is newer.
				if (_levelData.ContainsKey(id))
				{
					_levelData[id].UpdateData(reader);
				}
				else
				{
					_levelData.Add(id, new LevelUpdateData(id, reader));
				}
			}
		}

		// Writing to a temp file first leaves the existing cache intact if the write throws.
		using (BinaryWriter writer = new BinaryWriter(new FileStream(_tempDataPath, FileMode.Create, FileAccess.Write)))
		{
			writer.Write(fileVersion);
			writer.Write(_levelData.Count);
			foreach (var entry in _levelData.Values)
			{
				entry.WriteData(writer);
			}
			writer.Close();
		}

		FileInfo tempFile = new FileInfo(_tempDataPath);
		if (tempFile.Exists)
		{
			FileInfo appFile = new FileInfo(_dataPath);
			if (appFile.Exists)
			{
				appFile.Delete();
			}
			tempFile.MoveTo(_dataPath);
		}

		// success callback
		Action success = _onDataLoadSuccess;
		// Cleared before invoking so each stored callback runs at most once.
		_onDataLoadSuccess = null;
		if (success != null)
		{
			success();
		}
	}

	protected static void OnLoadLevelDataFailed()
	{
		// fail callback
		Action fail = _onDataLoadFail;
		_onDataLoadFail = null;
		if (fail != null)
		{
			fail();
		}
	}
}
