using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Credits kills and goal items to the goals they belong to. Shows "+N" over whatever the aimed
/// path would hit, and flies those labels to the goal images when the points are earned; the
/// goals count the points as the labels land.
/// </summary>
public class UIPointManager : MonoBehaviour
{
	public UIPointDisplay pointDisplayPrefab;
	public GameObject pointSplatter;

	/// <summary>
	/// Labels still flying to a goal; the turn does not end while any are in the air.
	/// </summary>
	public int activePoints { get { return _flyingPoints.Count; } }
	public int activeBonusPoints { get { return _flyingBonusPoints.Count; } }

	protected ZombieGoal[] _zombieGoals = new ZombieGoal[0];
	protected LevelGoal[] _levelGoals = new LevelGoal[0];
	protected Camera _camera;

	protected List<Zombie> _targetedZombies = new List<Zombie>();
	protected List<LevelGoalItem> _shownGoalItems = new List<LevelGoalItem>();
	protected List<UIPointDisplay> _flyingPoints = new List<UIPointDisplay>();
	protected List<UIPointDisplay> _flyingBonusPoints = new List<UIPointDisplay>();
	protected List<UIPointDisplay> _freeDisplays = new List<UIPointDisplay>();

	protected int multiplier { get { return LevelManager.rampage ? 2 : 1; } }

	public void Initialize(ZombieGoal[] zombieGoals, LevelGoal[] levelGoals, Camera cam)
	{
		_zombieGoals = zombieGoals;
		_levelGoals = levelGoals;
		_camera = cam;
	}

	public void TargetZombie(Zombie z)
	{
		if (z.targeted)
			return;

		z.targeted = true;
		_targetedZombies.Add(z);
	}

	public void ClearTargetedZombies()
	{
		for (int i = 0; i < _targetedZombies.Count; i++)
		{
			if (_targetedZombies[i] != null)
				_targetedZombies[i].targeted = false;
		}
		_targetedZombies.Clear();
	}

	/// <summary>
	/// Tallies the targeted zombies on their goals and keeps a label over each one that counts
	/// for a goal.
	/// </summary>
	public void UpdateTargetedZombies()
	{
		for (int i = 0; i < _targetedZombies.Count; i++)
		{
			Zombie z = _targetedZombies[i];
			if (z == null || !z.targeted || !z.gameObject.activeInHierarchy)
				continue;

			ZombieGoal g = GetGoal(z);
			if (g == null)
				continue;

			g.HighlightZombie();

			if (z.pointDisplay == null)
				z.pointDisplay = GetDisplay();
			if (z.pointDisplay != null)
				z.pointDisplay.Display(1, z.multiplier, g.color, ToScreen(z.GetPointsPosition()));
		}
	}

	public void TargetGoalItem(LevelGoalItem item)
	{
		item.targeted = true;
		if (!_shownGoalItems.Contains(item))
			_shownGoalItems.Add(item);
	}

	/// <summary>
	/// Untargets every item; items that show their points keep their labels.
	/// </summary>
	public void ClearTargetedGoalItems(LevelGoalItem[][] items)
	{
		_shownGoalItems.Clear();
		for (int i = 0; i < items.Length; i++)
		{
			for (int j = 0; j < items[i].Length; j++)
			{
				LevelGoalItem item = items[i][j];
				if (item == null)
					continue;

				item.targeted = false;
				if (item.showPoints)
					_shownGoalItems.Add(item);
			}
		}
	}

	public void UpdateTargetedGoalItems()
	{
		for (int i = 0; i < _shownGoalItems.Count; i++)
		{
			LevelGoalItem item = _shownGoalItems[i];
			if (item == null || !item.gameObject.activeInHierarchy || (!item.targeted && !item.showPoints))
				continue;

			LevelGoal g = GetGoal(item);
			if (g == null)
				continue;

			if (item.pointDisplay == null)
				item.pointDisplay = GetDisplay();
			if (item.pointDisplay != null)
				item.pointDisplay.Display(1, multiplier, g.color, ToScreen(item.GetPointsPosition()));
		}
	}

	/// <summary>
	/// A killed zombie scores one point (two in a rampage) for its goal; its label, or a new one,
	/// flies to the goal. A bonus is shown separately from bonusPosition.
	/// </summary>
	public void KillZombie(Zombie z, int bonus, Vector3 bonusPosition)
	{
		_targetedZombies.Remove(z);
		z.targeted = false;
		UIPointDisplay d = z.pointDisplay;
		z.pointDisplay = null;

		ZombieGoal g = GetGoal(z);
		if (g == null)
		{
			if (d != null)
				d.Hide(null);
			return;
		}

		g.KillZombie();
		if (d == null && (d = GetDisplay()) != null)
			d.Display(1, z.multiplier, g.color, ToScreen(z.GetPointsPosition()));

		Collect(g, g.display, d, 1, z.multiplier, false);

		if (bonus > 0)
			AddPoints(g, bonus, bonusPosition);
	}

	/// <summary>
	/// A collected goal item scores for its goal as a killed zombie does.
	/// </summary>
	public void CollectGoalItem(LevelGoalItem item)
	{
		_shownGoalItems.Remove(item);
		item.targeted = false;
		UIPointDisplay d = item.pointDisplay;
		item.pointDisplay = null;

		LevelGoal g = GetGoal(item);
		if (g == null)
		{
			if (d != null)
				d.Hide(null);
			return;
		}

		if (d == null && (d = GetDisplay()) != null)
			d.Display(1, multiplier, g.color, ToScreen(item.GetPointsPosition()));

		Collect(g, g.display, d, 1, multiplier, false);
	}

	/// <summary>
	/// Bonus points: shown in the goal's colour at a world position, then flown to the goal.
	/// </summary>
	public void AddPoints(ZombieGoal g, int points, Vector3 position)
	{
		if (points <= 0)
			return;

		UIPointDisplay d = GetDisplay();
		if (d != null)
			d.Display(points, 1, g.color, ToScreen(position));
		Collect(g, g.display, d, points, 1, true);
	}

	public void ReleaseDisplay(UIPointDisplay d)
	{
		_flyingPoints.Remove(d);
		_flyingBonusPoints.Remove(d);
		if (!_freeDisplays.Contains(d))
			_freeDisplays.Add(d);
	}

	/// <summary>
	/// Without a goal image or a label the goal is credited at once.
	/// </summary>
	protected void Collect(IGoal g, UIGoalImage image, UIPointDisplay d, int points, int mult, bool bonus)
	{
		if (image == null || d == null)
		{
			if (d != null)
				d.Hide(null);
			if (image != null)
				image.OnCollectPoints(points * mult, points);
			else
				g.CountPoints(points * mult, points);
			return;
		}

		if (bonus)
		{
			_flyingBonusPoints.Add(d);
			image.CollectPoints(d, points, mult, g.color);
		}
		else
		{
			_flyingPoints.Add(d);
			image.CollectPoints(d, points, mult);
		}
	}

	protected ZombieGoal GetGoal(Zombie z)
	{
		for (int i = 0; i < _zombieGoals.Length; i++)
		{
			if (_zombieGoals[i].settings != null && _zombieGoals[i].settings.CheckZombie(z))
				return _zombieGoals[i];
		}
		return null;
	}

	protected LevelGoal GetGoal(LevelGoalItem item)
	{
		for (int i = 0; i < _levelGoals.Length; i++)
		{
			if (_levelGoals[i].settings != null && _levelGoals[i].settings.CheckItem(item))
				return _levelGoals[i];
		}
		return null;
	}

	protected UIPointDisplay GetDisplay()
	{
		UIPointDisplay d = null;
		while (d == null && _freeDisplays.Count > 0)
		{
			d = _freeDisplays[_freeDisplays.Count - 1];
			_freeDisplays.RemoveAt(_freeDisplays.Count - 1);
		}

		if (d == null)
		{
			if (pointDisplayPrefab == null)
				return null;

			d = Instantiate(pointDisplayPrefab);
			d.transform.SetParent(transform, false);
			d.Initialize(this);
		}
		return d;
	}

	protected Vector3 ToScreen(Vector3 worldPosition)
	{
		if (_camera == null)
			return worldPosition;

		Vector3 p = _camera.WorldToScreenPoint(worldPosition);
		p.z = 0f;
		return p;
	}
}
