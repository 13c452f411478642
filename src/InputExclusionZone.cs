using UnityEngine;
using System;

[Serializable]
public class InputExclusionZone
{
	public Rect exclusionRect;

	public void Draw(Camera c)
	{
		// The rect is in screen pixels. It becomes a box in camera space so it can be drawn with
		// the camera's matrix.
		Vector3 min = exclusionRect.min;
		Vector3 max = exclusionRect.max;

		// screen space to world space, one unit in front of the camera
		min = c.ScreenToWorldPoint(new Vector3(min.x, min.y, 1f));
		max = c.ScreenToWorldPoint(new Vector3(max.x, max.y, 1f));

		// back into the camera's local space
		min = c.transform.InverseTransformPoint(min);
		max = c.transform.InverseTransformPoint(max);

		// Gizmos.matrix stays changed after this call, and later gizmo draws inherit it.
		Gizmos.matrix = c.transform.localToWorldMatrix;
		Gizmos.DrawWireCube(Vector3.Lerp(min, max, 0.5f), max - min);
	}
}
