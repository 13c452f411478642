/*
 * Base behavior for a goal item placed in the level. Spawn stores the manager and caches the
 * transform that GetPointsPosition reads, so Spawn must come first. A point display is hidden once
 * the item is neither targeted nor showing points, and the hide callback clears the reference.
 */
using UnityEngine;

public class LevelGoalItem : MonoBehaviour
{
	[HideInInspector] public UIPointDisplay pointDisplay;
	
	[HideInInspector] public bool targeted;
	[HideInInspector] public bool showPoints;
	
	protected LevelManager _manager;
	
	protected Transform _transform;

	public LevelGoalItem() : base()
	{
	}
	
	public virtual void Spawn(LevelManager m)
	{
		_manager = m;
		
		_transform = transform;
	}
	
	public virtual void CheckShowPoints()
	{
		// The base class never shows points; overrides can change that.
		showPoints = false;
	}
	
	public virtual void UpdateHighlighted()
	{
		if (targeted == false && showPoints == false && pointDisplay != null)
		{
			pointDisplay.Hide(OnHidePointDisplay);
		}
	}
	
	public virtual Vector3 GetPointsPosition()
	{
		return _transform.position + new Vector3(0f, 2f, 0f);
	}
	
	public virtual void OnHidePointDisplay()
	{
		pointDisplay = null;
	}
}
