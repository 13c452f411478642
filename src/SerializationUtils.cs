/*
 * Writes Vector3, Color and Quaternion values to a binary stream as consecutive 4-byte floats and
 * reads them back. Each Deserialize method reads the components in the order its Serialize method
 * wrote them, so reads must follow the same sequence as the writes.
 */
using UnityEngine;
using System.IO;

public class SerializationUtils {
	public static void SerializeVector3(BinaryWriter writer, Vector3 v) {
		writer.Write(v.x);
		writer.Write(v.y);
		writer.Write(v.z);
	}

	public static Vector3 DeserializeVector3(BinaryReader reader) {
		return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}

	public static void SerializeColor(BinaryWriter writer, Color c) {
		writer.Write(c.r);
		writer.Write(c.g);
		writer.Write(c.b);
		writer.Write(c.a);
	}

	public static Color DeserializeColor(BinaryReader reader) {
		return new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}

	/// <summary>
	/// The x, y, z, w order matches the Quaternion constructor used when reading.
	/// </summary>
	public static void SerializeQuaternion(BinaryWriter writer, Quaternion q) {
		writer.Write(q.x);
		writer.Write(q.y);
		writer.Write(q.z);
		writer.Write(q.w);
	}

	public static Quaternion DeserializeQuaternion(BinaryReader reader) {
		return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
