/*
 * Holds a level's zombie spawn settings: the collection, the spawn weights, the budgets and
 * whether spawns repeat. These are read from and written to a binary stream in the same field
 * order. It also holds the per-level state that places zombies on the grid. BeginLoad resets the
 * budget and weights, and CreateCollectionSpawner must run before SpawnSectionZombies. Each
 * SpawnSectionZombies call fills free candidate cells of the current segment and then advances the
 * segment. StartTurn snapshots the segment, the spawned count and the budget so that Rewind can
 * restore them. Continue extends the budget. The GetAdjusted methods scale the totals by the share
 * of goals this collection covers.
 */
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class ZombieSpawnSettings : SpawnSettings
{
	/// <summary>
	/// The interpolation factor used by totalZombieSpawns; 0.5 gives the midpoint between the
	/// spawn-point count and the repeating maximum.
	/// </summary>
	public const float totalZombieModifier = 0.5f;

	public ZombieCollection collection;

	public SpawnWeights weights;
	public SpawnWeights continueWeights;

	public int spawnCount;
	public int continueCount;

	public bool spawnsRepeat;

	protected ZombieCollectionSpawner _collectionSpawner;

	/// <summary>
	/// The segment whose candidates the next SpawnSectionZombies call uses.
	/// </summary>
	protected int _spawnSegment;
	protected int _spawnedItems;
	protected int _currentSpawnCount;

	/// <summary>
	/// Snapshot taken by StartTurn and restored by Rewind.
	/// </summary>
	protected int _lastTurnSpawnSegment;
	protected int _lastTurnSpawnedItems;
	protected int _lastTurnSpawnCount;

	protected SpawnWeights _currentWeights;

	public ZombieSpawnSettings (LevelBaseSettings s) : base (s)
	{
	}

	public ZombieSpawnSettings (BinaryReader reader) : base (reader)
	{
		// The read order must match the write order in Serialize.
		collection = ZombieCollection.LoadCollection (reader.ReadString ());
		weights = SpawnWeights.LoadWeights (reader.ReadString ());
		continueWeights = SpawnWeights.LoadWeights (reader.ReadString ());
		spawnCount = reader.ReadInt32 ();
		continueCount = reader.ReadInt32 ();
		spawnsRepeat = reader.ReadBoolean ();
	}

	public int totalSpawnPoints {
		get {
			return spawns.spawnCount;
		}
	}

	/// <summary>
	/// Repeating spawns weight each segment by how often it can refill. Example with 5 segments of
	/// 2 points each: 2 + 2·2 + 2·4 + 2·3 + 2·2 = 24. The loop then adds segments 0 and 1 again at
	/// ×3, or 12, giving 36.
	/// </summary>
	public int totalPossibleZombieSpawns {
		get {
			if (!spawnsRepeat) {
				return spawns.spawnCount;
			}

			int t = 0;

			t += spawns.SegmentSpawnCount (0);
			t += spawns.SegmentSpawnCount (1) * 2;
			t += spawns.SegmentSpawnCount (spawns.segmentCount - 3) * 4;
			t += spawns.SegmentSpawnCount (spawns.segmentCount - 2) * 3;
			t += spawns.SegmentSpawnCount (spawns.segmentCount - 1) * 2;

			for (int i = 0; i < spawns.segmentCount - 3; i++) {
				t += spawns.SegmentSpawnCount (i) * 3;
			}

			return t;
		}
	}

	public int totalZombieSpawns {
		get {
			// Example: 20 spawn points and 36 possible spawns give Lerp(20, 36, 0.5) = 28.
			return ( int )Mathf.Lerp ( totalSpawnPoints, totalPossibleZombieSpawns, totalZombieModifier );
		}
	}

	/// <summary>
	/// A budget of -1 means none: each section then spawns into every free candidate cell.
	/// </summary>
	public void BeginLoad ( SpawnMarker marker )
	{
		BeginLoad ( -1, marker );
	}

	public void BeginLoad ( int s, SpawnMarker marker )
	{
		base.BeginLoad ();

		// Markers are only created for repeating spawns, and only when a marker object is
		// supplied.
		if ( marker && spawnsRepeat ) {
			spawns.CreateMarkers ( marker );
		}

		_currentSpawnCount = s;
		_currentWeights = weights;
	}

	public void CreateCollectionSpawner ( ZombieGoal[] g )
	{
		_collectionSpawner = collection.GetSpawner ( g );
	}

	public void SpawnSectionZombies ( int reclaimed, int shotsLeft, float goals, int k0, int k1, int k2, GRList<Zombie> spawnedZombies, Zombie[,] zombies )
	{
		_collectionSpawner.PrepareSpawns ();

		int n;
		int w;
		int count;
		int spawnCount;

		if ( !spawnsRepeat ) {
			SelectSpawns ( _spawnSegment, k0, k1, k2  );

			n = spawns.segmentCount;
			// w counts the segments left including this one, so the remaining budget is spread
			// evenly over them.
			w = n - _spawnSegment;
			count = 0;

			// As in the repeating branch, only empty cells count, so next stays within the free
			// candidates.
			for ( int i = 0; i < _selectedSpawns.Count; i++ ) {
				GridPoint pt = GridUtils.IndexToPoint ( spawns.width, spawns.height, _selectedSpawns[i].index );

				if ( zombies[pt.x,pt.y] == null ) {
					count++;
				}
			}

			if ( _currentSpawnCount < 0 ) {
				spawnCount = count;
			} else {
				// Example: a budget of 10, 4 reclaimed at weight 0.5, 3 already spawned and w = 3
				// give total = 12 and round(9 / 3) = 3 zombies this section.
				int total = _currentSpawnCount + Mathf.RoundToInt ( reclaimed * _currentWeights.reclaimed );
				spawnCount = Mathf.RoundToInt ( ( float )( total - _spawnedItems ) / w );
			}
		} else {
			SelectAllSpawns ( _spawnSegment, k0, k1, k2  );

			// With repeating spawns, the segment stops advancing at segmentCount - 3.
			n = spawns.segmentCount - 2;
			w = shotsLeft;

			count = 0;

			for ( int i = 0; i < _selectedSpawns.Count; i++ ) {
				GridPoint pt = GridUtils.IndexToPoint ( spawns.width, spawns.height, _selectedSpawns[i].index );

				if ( zombies[pt.x,pt.y] == null ) {
					count++;
				}
			}

			spawnCount = count;
		}


		// The segment advances but is clamped at n - 1, so later calls keep reusing the last
		// reachable segment.
		_spawnSegment = Mathf.Min ( _spawnSegment + 1, n - 1 );

		// Example: with 5 segments and w = 3, this gives 1 - 2/4 = 0.5. It reaches 1 at the last
		// segment, where w = 1.
		float segmentPercentage = 1f - ( float )( w - 1 ) / ( spawns.segmentCount - 1 );

		float specialChance = _currentWeights.difficultyWeight.GetWeight ( goals, segmentPercentage );
		float biasMod = _currentWeights.difficultyBias.GetWeight ( goals, segmentPercentage );

		for ( int k = 0; k < spawnCount; k++ ) {
			int next;

			if ( UnityEngine.Random.Range ( 0f, 1f ) < specialChance ) {
				// A biased pick places the zombie at a fixed fraction of the free list. Example:
				// biasMod 0.5 with 8 free cells gives floor(0.49 × 8) = 3. A result of 0 or below
				// picks the first free cell.
				next = Mathf.FloorToInt ( ( biasMod - 0.01f ) * count );
			} else {
				next = UnityEngine.Random.Range ( 0, count );
			}

			int index = -1;
			float spawnDifficulty = 0f;
			SpawnMarker marker = null;

			// The walk skips used and occupied cells and counts next down over the rest. The
			// chosen entry is marked used and stored back at i, so later calls skip it.
			for ( int i = 0; i < _selectedSpawns.Count; i++ ) {
				SelectedSpawn sp = _selectedSpawns[i];

				if ( sp.used ) {
					continue;
				}

				GridPoint pt = GridUtils.IndexToPoint ( spawns.width, spawns.height, _selectedSpawns[i].index );

				if ( zombies[pt.x,pt.y] != null ) {
					continue;
				}

				if ( next > 0 ) {
					next--;
					continue;
				}

				SelectedSpawn ns = _selectedSpawns[i];

				ns.used = true;

				_selectedSpawns[i] = ns;

				index = ns.index;
				spawnDifficulty = ns.weight;
				marker = ns.marker;

				break;
			}

			// The walk found no cell, for example because every candidate is used or taken, so
			// this section stops spawning early.
			if (index < 0) {
				break;
			}

			GridPoint s = GridUtils.IndexToPoint ( spawns.width, spawns.height, index );
			// The zombie is placed one unit below the grid point's position.
			Vector3 position = GridUtils.PositionAtPoint ( spawns.width, spawns.height, s, spawns.scale ) -
				new Vector3 ( 0f, 1f, 0f );
			// At a weight of 0 the difficulty stays 1. At a weight of 1 it becomes 1 minus the
			// spawn point's weight.
			float zombieDifficulty = Mathf.Lerp ( 1f, 1f - spawnDifficulty, _currentWeights.difficultyNeededBias.GetWeight ( goals, segmentPercentage ) );
			Zombie z = _collectionSpawner.SpawnZombie ( _currentWeights, zombieDifficulty, goals, segmentPercentage );

			z.transform.position = position;

			z.Spawn ( s );

			if ( marker ) {
				marker.SpawnZombie ( z );
			} else {
				z.PlayIdle ();
			}

			// Marking the cell makes later iterations, and later calls, treat it as occupied.
			zombies[s.x, s.y] = z;

			spawnedZombies.Add ( z );

			// Lowering count keeps the next random index within the free candidates that remain.
			count--;
			_spawnedItems++;
		}
	}

	public void SetSegment ( int segment )
	{
		_spawnSegment = segment;
	}

	public void StartTurn ()
	{
		_lastTurnSpawnSegment = _spawnSegment;
		_lastTurnSpawnedItems = _spawnedItems;
		_lastTurnSpawnCount = _currentSpawnCount;
	}

	/// <summary>
	/// Rewind restores the values saved by the last StartTurn. Before any StartTurn, those saved
	/// fields are still 0.
	/// </summary>
	public void Rewind ()
	{
		_spawnSegment = _lastTurnSpawnSegment;
		_spawnedItems = _lastTurnSpawnedItems;
		_currentSpawnCount = _lastTurnSpawnCount;
	}

	public void Continue ()
	{
		// The extra budget accumulates on every Continue call.
		_currentSpawnCount += continueCount;

		if ( continueWeights != null ) {
			_currentWeights = continueWeights;
		}
	}

	/// <summary>
	/// The ratio is the share of goals whose zombie belongs to this collection. Goals with null
	/// settings still count in the denominator. An empty goals array gives 0/0, which is NaN.
	/// </summary>
	public float ZombieRatios ( ZombieGoal[] goals )
	{
		if ( collection == null ) {
			return 0f;
		}

		int count = 0;

		for ( int i = 0; i < goals.Length; i++ ) {
			if ( goals[i].settings == null ) {
				continue;
			}

			if ( Array.IndexOf ( collection.zombies, goals[i].settings.zombie ) >= 0 ) {
				count++;
			}
		}

		return ( float )count / ( float )goals.Length;
	}

	public int GetAdjustedTotalSpawns ( ZombieGoal[] goals )
	{
		// Example: a ratio of 0.5 with 20 spawn points gives 10; fractions are truncated.
		return ( int )( ZombieRatios ( goals ) * totalSpawnPoints );
	}

	public int GetAdjustedTotalPossibleSpawns ( ZombieGoal[] goals )
	{
		return ( int )( ZombieRatios ( goals ) * totalPossibleZombieSpawns );
	}

	public int GetAdjustedZombieSpawnCount ( ZombieGoal[] goals )
	{
		return ( int )( ZombieRatios ( goals ) * totalZombieSpawns );
	}

	public override void Serialize ( BinaryWriter writer )
	{
		base.Serialize ( writer );

		// LoadCollection adds the reskin suffix back, so the name is stored without it.
		string n = collection.name;
		if ( Application.isPlaying && DyingLightReskin.isActive && n.EndsWith ( ZombieCollection.dyingLightSuffix ) ) {
			n = n.Substring ( 0, n.Length - ZombieCollection.dyingLightSuffix.Length );
		}
		writer.Write ( n );
		writer.Write ( weights.name );

		if ( continueWeights != null ) {
			writer.Write ( continueWeights.name );
		} else {
			// An empty string is written when there are no continue weights, so the field layout
			// stays the same for the reader.
			writer.Write ( string.Empty );
		}

		writer.Write ( spawnCount );
		writer.Write ( continueCount );

		writer.Write ( spawnsRepeat );
	}
}
