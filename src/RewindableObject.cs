using UnityEngine;

/// <summary>
/// A component on a level object that rewinds with the turn; LevelManager finds it on the loaded
/// objects.
/// </summary>
public class RewindableObject : MonoBehaviour, IRewindable
{
	public virtual bool destroyed
	{
		get { return this == null; }
	}

	public virtual void StartTurn()
	{
	}

	public virtual void Rewind()
	{
	}
}
