using UnityEngine;
using System.Collections.Generic;
using static GoKitLiteEasing;

/// <summary>
/// A row of bullet icons; the last live bullet is drawn at 1.4x scale to mark the next shot.
/// </summary>
public class UIShotCounter : MonoBehaviour
{
	public Transform bulletPrefab;
	public float spacing;

	protected List<Transform> _bullets;
	protected int _shotCount;


	// ============================================
	// METHODS
	// ============================================

	public void Initialize(int shots)
	{
		_bullets = new List<Transform>(shots);
		Transform t = transform;
		for(int i = 0; i < shots; i++)
		{
			Transform bullet = Object.Instantiate(bulletPrefab);
			bullet.SetParent(t, false);
			bullet.localPosition = new Vector3(i * spacing, 0f, 0f);
			bullet.localScale = Vector3.one;
			_bullets.Add(bullet);
		}
		_shotCount = shots;
		// With no shots there is no next bullet to mark.
		if(_shotCount > 0)
			_bullets[_shotCount - 1].localScale = new Vector3(1.4f, 1.4f, 1.4f);
	}

	public void UseShot()
	{
		// The counter drops at once, so it now indexes the bullet being animated out.
		_shotCount --;
		GoKitLite.instance.scaleTo(_bullets[_shotCount], 0.2f, Vector3.zero, 0f, Back.EaseIn).setCompletionHandler(OnAnimateShot);
	}

	public void SetShots(int shots)
	{
		_shotCount = shots;
		// Bonus shots can go past the bullets made at the start; the missing ones are added.
		while(_bullets.Count < shots)
		{
			Transform bullet = Object.Instantiate(bulletPrefab);
			bullet.SetParent(transform, false);
			bullet.localPosition = new Vector3(_bullets.Count * spacing, 0f, 0f);
			_bullets.Add(bullet);
		}
		for(int i = 0; i < _bullets.Count; i++)
		{
			_bullets[i].gameObject.SetActive(i < _shotCount);
			_bullets[i].localScale = Vector3.one;
		}
		// With no shots left there is no next bullet to mark.
		if(_shotCount > 0)
			_bullets[_shotCount - 1].localScale = new Vector3(1.4f, 1.4f, 1.4f);
	}


	// ============================================
	// PROTECTED METHODS
	// ============================================

	protected void OnAnimateShot()
	{
		// Hides the spent bullet, then enlarges the next one if any are left.
		_bullets[_shotCount].gameObject.SetActive(false);
		if(_shotCount <= 0)
			return;
		GoKitLite.instance.scaleTo(_bullets[_shotCount - 1], 0.2f, new Vector3(1.4f, 1.4f, 1.4f), 0f, Back.EaseOut);
	}
}
