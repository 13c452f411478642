using UnityEngine;

public class VectorUtils
{
	/// <summary>
	/// Unclamped, so easings that overshoot (Back, Elastic) carry through: t = 1.1 goes a tenth
	/// past b.
	/// </summary>
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return Vector3.LerpUnclamped(a, b, t);
	}

	/// <summary>
	/// Moves each axis on its own, by at most that axis of maxDelta.
	/// </summary>
	public static Vector3 MoveTowards(Vector3 current, Vector3 target, Vector3 maxDelta)
	{
		return new Vector3(
			current.x + Mathf.Clamp(target.x - current.x, -maxDelta.x, maxDelta.x),
			current.y + Mathf.Clamp(target.y - current.y, -maxDelta.y, maxDelta.y),
			current.z + Mathf.Clamp(target.z - current.z, -maxDelta.z, maxDelta.z));
	}

	/// <summary>
	/// The point of the segment a-b nearest to p; a when the segment has no length.
	/// </summary>
	public static Vector2 ClosestPointOnLine2D(Vector2 a, Vector2 b, Vector2 p)
	{
		Vector2 ab = b - a;
		float lengthSqr = ab.sqrMagnitude;
		if (lengthSqr == 0f)
			return a;
		float t = Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / lengthSqr);
		return a + ab * t;
	}
}
