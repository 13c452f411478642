using UnityEngine;

/// <summary>
/// The in-level powerup slots. A used powerup is cleared from the level's selection here.
/// </summary>
public class UIPowerupInGameManager : MonoBehaviour
{
	public LevelManager manager;

	public void DeselectPowerup()
	{
		if (manager == null)
			manager = FindObjectOfType<LevelManager>();

		if (manager != null && manager.selectedPowerup != null)
			manager.DeselectPowerup();
	}
}
