/// <summary>
/// Something in a level that a rewind puts back: StartTurn saves its state as a turn begins,
/// Rewind restores that state. Destroyed ones are dropped at the next turn.
/// </summary>
public interface IRewindable
{
	bool destroyed { get; }
	void StartTurn();
	void Rewind();
}
