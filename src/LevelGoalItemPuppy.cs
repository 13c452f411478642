using UnityEngine;

/// <summary>
/// A puppy to rescue. A bullet hit, an explosion or a flame that reaches it frees it: it leaves the
/// level and counts for its goal. Rewinding the turn that freed it puts it back.
/// </summary>
public class LevelGoalItemPuppy : LevelGoalItem, IRewindable
{
	protected bool _collected;
	protected bool _turnStartCollected;

	public bool destroyed
	{
		get
		{
			return this == null;
		}
	}

	public override void Spawn(LevelManager m)
	{
		base.Spawn(m);
		m.AddRewindable(this);
	}

	/// <summary>
	/// Points show over the puppy while it is inside the camera's view.
	/// </summary>
	public override void CheckShowPoints()
	{
		showPoints = false;
		Camera cam = Camera.main;
		if (_collected || cam == null || _transform == null)
			return;

		Vector3 pos = _transform.position;
		float depth = pos.z - cam.transform.position.z;
		Vector3 min = cam.ViewportToWorldPoint(new Vector3(0f, 0f, depth));
		Vector3 max = cam.ViewportToWorldPoint(new Vector3(1f, 1f, depth));
		showPoints = pos.x >= min.x && pos.x <= max.x && pos.y >= min.y && pos.y <= max.y;
	}

	public void Hit(BulletHitInfo info)
	{
		Collect();
	}

	public void Explode()
	{
		Collect();
	}

	public void Flame()
	{
		Collect();
	}

	public void StartTurn()
	{
		_turnStartCollected = _collected;
	}

	/// <summary>
	/// The goal's own Rewind takes the point back; this only brings the puppy back.
	/// </summary>
	public void Rewind()
	{
		if (!_collected || _turnStartCollected)
			return;

		_collected = false;
		gameObject.SetActive(true);
	}

	protected void Collect()
	{
		if (_collected || _manager == null)
			return;

		_collected = true;
		showPoints = false;
		_manager.hud.points.CollectGoalItem(this);
		gameObject.SetActive(false);
	}
}
