/*
 * Picks a random zombie prefab from a collection and gives zombies that match a goal a higher
 * weight. The constructor links each zombie to a matching goal. PrepareSpawns must run before
 * SpawnZombie, because it sets the per-unit weights from the goal counts. SpawnZombie mixes three
 * shares into the weights: a share for what is still needed, a share for goal totals, and an even
 * remainder. It then instantiates the chosen prefab.
 */
using UnityEngine;

public class ZombieCollectionSpawner
{
	protected ZombieCollection _collection;
	protected ZombieGoal[] _goals;
	protected float[] _weights;
	
	protected float _neededWeight;
	protected float _totalWeight;
	protected float _goalWeight;
	
	public ZombieCollectionSpawner( ZombieCollection c, ZombieGoal[] gl )
	{
		_collection = c;
		_weights = new float[c.zombies.Length];
		_goals = new ZombieGoal[c.zombies.Length];
		
		int count = 0;
		// When several goals match one zombie the last match is kept, but every match adds to
		// count.
		for ( int i = 0; i < _goals.Length; i++ )
		{
			for (int j = 0; j < gl.Length; j++)
			{
				ZombieGoal g = gl[j];
				if ( !g.settings.CheckZombie( c.zombies[i] ) )
					continue;
				_goals[i] = g;
				count++;
			}
		}
		// count is the number of zombie and goal matches; _goalWeight spreads the needed share
		// evenly among them once nothing is still needed.
		_goalWeight = 1.0f / (float)count;
	}
	
	public void PrepareSpawns()
	{
		int needed = 0;
		int total = 0;
		for ( int i = 0; i < _goals.Length; i++ )
		{
			if ( _goals[i] == null )
				continue;
			
			needed += Mathf.Max( _goals[i].needed - _goals[i].count, 0 );
			total += _goals[i].needed;
		}
		// Worked example: goals needing 5 and 3 with counts 2 and 3 give needed 3 and
		// _neededWeight 1/3, total 8 and _totalWeight 1/8.
		_neededWeight = (needed <= 0) ? 0.0f : 1.0f / (float)needed;
		_totalWeight = 1.0f / (float)total;
	}
	
	public Zombie SpawnZombie( SpawnWeights w, float neededBias, float goals, float progress )
	{
		float needed = w.needed.GetWeight( goals, progress ) * neededBias;
		float total = w.total.GetWeight( goals, progress );
		// The remainder is split evenly over every zombie, matched or not: a needed share of 0.5,
		// a total share of 0.2 and 4 zombies give 0.075 each.
		float rest = (1.0f - needed - total) / (float)_weights.Length;
		
		float totalWeight = 0.0f;
		for ( int i = 0; i < _weights.Length; i++ )
		{
			float weight = rest;
			ZombieGoal g = _goals[i];
			if ( g != null )
			{
				if ( _neededWeight > 0.0f )
					weight += needed * _neededWeight * Mathf.Max( g.needed - g.count, 0 );
				else
					weight += needed * _goalWeight;
				
				weight += total * _totalWeight * g.needed;
			}
			totalWeight += weight;
			_weights[i] = weight;
		}
		
		// Roulette selection picks entry i with a chance proportional to its weight. Weights are
		// subtracted until the value drops below zero. The 0.01 margin keeps the draw below the
		// sum. If no entry is chosen, null is returned.
		float random = Random.Range( 0, totalWeight - 0.01f );
		Zombie zombie= null;
		for ( int i = 0; i < _weights.Length; i++ )
		{
			random -= _weights[i];
			if ( random >= 0 )
				continue;
			zombie = GameObject.Instantiate( _collection.zombies[i] );
			break;
		}
		
		return zombie;
	}
}
