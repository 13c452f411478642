/*
 * Holds a level's data version and difficulty modifier, read from and written to a binary stream.
 */
using System;
using System.IO;
using UnityEngine;

public class LevelUpdateData
{
	public int levelId { get; protected set; }
	public int version { get; protected set; }
	public float difficultyModifier { get; protected set; }

	public LevelUpdateData(int id, int v, float mod)
	{
		levelId = id;
		version = v;
		difficultyModifier = mod;
	}

	public LevelUpdateData(int id, BinaryReader reader)
	{
		levelId = id;
		version = reader.ReadUInt16();
		difficultyModifier = reader.ReadSingle();
	}

	public void UpdateData(BinaryReader reader)
	{
		int v = reader.ReadUInt16();
		float mod = reader.ReadSingle();
		// Both fields are read before the check so the stream stays aligned with the next record;
		// only a strictly newer version replaces the values.
		if (v <= version)
		{
			return;
		}
		version = v;
		difficultyModifier = mod;
	}

	public void WriteData(BinaryWriter writer)
	{
		writer.Write((UInt16)levelId);
		writer.Write((UInt16)version);
		writer.Write(difficultyModifier);
	}
}
