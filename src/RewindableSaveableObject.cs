/// <summary>
/// A saved level object that also rewinds with the turn; LevelManager finds it on the loaded
/// objects.
/// </summary>
public class RewindableSaveableObject : SaveableObject, IRewindable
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
