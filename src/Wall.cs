using UnityEngine;
using System.IO;

/// <summary>
/// A backdrop wall of width by height cells, centred on its position. Levels save it through the
/// theme's wall prefab, which LevelInfo.Load puts in its place.
/// </summary>
public class Wall : SaveableObject
{
	public int width = 1;
	public int height = 1;

	public override void SerializeData(BinaryWriter writer)
	{
		base.SerializeData(writer);
		writer.Write(width);
		writer.Write(height);
	}

	public override void DeserializeData(BinaryReader reader, byte version)
	{
		base.DeserializeData(reader, version);
		width = reader.ReadInt32();
		height = reader.ReadInt32();
	}

	/// <summary>
	/// The prefab is one cell across; it is stretched over the wall's cells.
	/// </summary>
	public override void OnPlay()
	{
		base.OnPlay();
		Transform t = transform;
		t.localScale = new Vector3(width, height, t.localScale.z);
	}
}
