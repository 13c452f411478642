using UnityEngine;

/// <summary>
/// Powerup boxes in a level: the extra turns they add to the last firing point, and the clean-up
/// of boxes the camera has left behind.
/// </summary>
public class PowerupBoxSettings : ScriptableObject
{
	public int extraTurns;

	[System.NonSerialized]
	public LevelManager manager;

	/// <summary>
	/// Boxes wholly left of the camera's view can no longer be reached, so they are removed, as
	/// zombies behind the character are.
	/// </summary>
	public void ReclaimBoxes(Camera cam)
	{
		BonusBox[] boxes = Object.FindObjectsOfType<BonusBox>();
		Vector3 camPosition = cam.transform.position;
		for (int i = 0; i < boxes.Length; i++)
		{
			Vector3 pos = boxes[i].transform.position;
			Vector3 leftEdge = cam.ViewportToWorldPoint(new Vector3(0f, 0.5f, pos.z - camPosition.z));
			if (pos.x < leftEdge.x - 1f)
				Object.Destroy(boxes[i].gameObject);
		}
	}
}
