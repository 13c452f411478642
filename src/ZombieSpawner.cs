/*
 * A spawn point for one zombie prefab on the grid. Initialize must run first to record the grid
 * cell and the shared zombie array. SpawnZombie then instantiates the prefab at the spawner's
 * position and counts it. CheckSpawn reports whether the spot is free and the optional cap has not
 * been reached.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class ZombieSpawner : MonoBehaviour
{
	public Zombie zombiePrefab;

	public int moveDirection;

	/// <summary>
	/// A value of 0 or below disables the cap; the default of -1 means unlimited.
	/// </summary>
	public int maxSpawns = -1;

	protected int _spawnCount;

	public GridPoint point 
	{
		get;
		protected set;
	}

	public Zombie[,] zombies
	{
		get;
		protected set;
	}

	public void Initialize ( Grid g, Zombie[,] z )
	{
		// The cell is found from a point half a unit above the spawner.
		point = GridUtils.PointAtPosition ( g.width, g.height, transform.position + new Vector3 ( 0f, 0.5f, 0f ), false, 1f );
		zombies = z;
	}

	public Zombie SpawnZombie ( Action<Zombie, int> killCallback )
	{
		Zombie z = Instantiate ( zombiePrefab );

		z.transform.position = transform.position;
		z.Spawn ( point );

		if ( killCallback != null ) {
			// The adapter forwards the killed and bonus arguments and drops the position.
			z.onKilled = ( killed, bonus, position ) => killCallback ( killed, bonus );
		}

		_spawnCount++;

		return z;
	}

	public void OnZombieKilled ()
	{

	}

	public bool spawnOpen
	{
		get;
		protected set;
	}

	public bool CheckSpawn ()
	{
		if ( maxSpawns > 0 && _spawnCount >= maxSpawns ) {
			spawnOpen = false;

			return false;
		}

		// Any collider within radius 0.45 of the point half a unit above the spawner blocks
		// spawning.
		spawnOpen = !Physics.CheckSphere ( transform.position + new Vector3 ( 0f, 0.5f, 0f ), 0.45f );

		return spawnOpen;
	}
}
