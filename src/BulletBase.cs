/*
 * Keeps a shared list of live bullets. Initialize must run before any bullet is added or
 * bulletsActive is read, and each subclass sets _transform itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletBase : MonoBehaviour
{
	protected static List<BulletBase> _activeBullets;
	public static List<BulletBase> activeBullets
	{
		get{return _activeBullets;}
	}

	public static bool bulletsActive
	{
		get{ return _activeBullets.Count > 0;}
	}

	public static void Initialize()
	{
		_activeBullets = new List<BulletBase>(20);
	}
	
	protected static void AddBullet(BulletBase b)
	{
		_activeBullets.Add(b);
	}
	
	protected static void RemoveBullet(BulletBase b)
	{
		_activeBullets.Remove(b);
	}

	/// <summary>
	/// Each subclass sets this in its Awake, and position reads it.
	/// </summary>
	protected Transform _transform;

	public Vector3 position
	{
		get{return _transform.position;}
	}
}
