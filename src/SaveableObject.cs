using UnityEngine;
using System.IO;

/// <summary>
/// An object placed in a level and saved in its level file after the LevelData part: the
/// "Constructs/" prefab it comes from, a version byte, then SerializeData. LevelInfo.Load makes
/// the prefab, reads the data back, calls OnDeserialized on every object once all are read, then
/// OnPlay. Subclasses add their fields after the base's, in the same order both ways.
/// </summary>
public class SaveableObject : MonoBehaviour
{
	/// <summary>
	/// The base writes the transform: position, then rotation.
	/// </summary>
	public virtual void SerializeData(BinaryWriter writer)
	{
		Transform t = transform;
		SerializationUtils.SerializeVector3(writer, t.position);
		SerializationUtils.SerializeQuaternion(writer, t.rotation);
	}

	/// <summary>
	/// version is the byte stored before the object's data (LevelInfo.Load calls it the checksum);
	/// there is only one layout so far, so it is passed on and not read.
	/// </summary>
	public virtual void DeserializeData(BinaryReader reader, byte version)
	{
		Transform t = transform;
		t.position = SerializationUtils.DeserializeVector3(reader);
		t.rotation = SerializationUtils.DeserializeQuaternion(reader);
	}

	/// <summary>
	/// Every object of the level, in file order, for links between objects.
	/// </summary>
	public virtual void OnDeserialized(SaveableObject[] objects)
	{
	}

	/// <summary>
	/// Builds what the object needs for play (meshes, colliders) from its loaded data.
	/// </summary>
	public virtual void OnPlay()
	{
	}
}
