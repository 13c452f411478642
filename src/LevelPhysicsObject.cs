using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A loose prop of a level (a crate, a barrel) that can crush zombies. Each zombie it crushes earns
/// that zombie's goal a bonus point, paid once the prop has come to rest. A rewind puts it back
/// where the turn began.
/// </summary>
public class LevelPhysicsObject : MonoBehaviour, IRewindable
{
	public const float restSpeed = 0.1f;

	public Renderer itemRenderer;
	// Kept active when its section is off screen.
	public bool dontDeactivate;

	protected Rigidbody _rigidbody;
	protected UIPointManager _points;
	protected ZombieGoal[] _goals;
	protected List<Zombie> _crushed = new List<Zombie>(4);

	protected Vector3 _lastTurnPosition;
	protected Quaternion _lastTurnRotation;

	public bool destroyed
	{
		get { return this == null; }
	}

	public bool moving
	{
		get
		{
			if (_rigidbody == null || _rigidbody.isKinematic)
				return false;
			float s = restSpeed * restSpeed;
			return _rigidbody.velocity.sqrMagnitude > s || _rigidbody.angularVelocity.sqrMagnitude > s;
		}
	}

	public void Initialize(UIPointManager points, ZombieGoal[] goals)
	{
		_points = points;
		_goals = goals;
		_rigidbody = GetComponent<Rigidbody>();
		StartTurn();
	}

	public void OnKillZombie(Zombie z)
	{
		if (!_crushed.Contains(z))
			_crushed.Add(z);
	}

	public void CollectPoints()
	{
		if (_crushed.Count == 0 || moving)
			return;

		Vector3 position = itemRenderer != null ? itemRenderer.bounds.center : transform.position;
		for (int i = 0; i < _crushed.Count; i++)
		{
			for (int j = 0; j < _goals.Length; j++)
			{
				if (_goals[j].settings == null || !_goals[j].settings.CheckZombie(_crushed[i]))
					continue;
				_points.AddPoints(_goals[j], 1, position);
				break;
			}
		}
		_crushed.Clear();
	}

	/// <summary>
	/// The level is over: the prop freezes and pays nothing more.
	/// </summary>
	public void Deactivate()
	{
		_crushed.Clear();
		if (_rigidbody != null)
		{
			_rigidbody.isKinematic = true;
			_rigidbody.Sleep();
		}
		enabled = false;
	}

	public void StartTurn()
	{
		_lastTurnPosition = transform.position;
		_lastTurnRotation = transform.rotation;
	}

	public void Rewind()
	{
		_crushed.Clear();
		transform.position = _lastTurnPosition;
		transform.rotation = _lastTurnRotation;
		if (_rigidbody == null)
			return;
		_rigidbody.position = _lastTurnPosition;
		_rigidbody.rotation = _lastTurnRotation;
		if (_rigidbody.isKinematic)
			return;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
	}
}
