using UnityEngine;

/// <summary>
/// Stands on a spawn cell that keeps spawning (LevelSpawns.CreateMarkers); zombies come out of it
/// with their spawn animation instead of standing idle.
/// </summary>
public class SpawnMarker : MonoBehaviour
{
	/// <summary>
	/// The zombie stays unhittable until LevelManager finalizes the spawn.
	/// </summary>
	public void SpawnZombie(Zombie z)
	{
		z.SetInSpawn();
		z.PlaySpawn();
	}
}
