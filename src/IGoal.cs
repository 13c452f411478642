using UnityEngine;

/// <summary>
/// A level goal shown in the HUD: zombies to kill (ZombieGoal) or items to collect (LevelGoal).
/// count may include multiplied points; rawCount never does.
/// </summary>
public interface IGoal
{
	int count { get; }
	int rawCount { get; }
	int amountNeeded { get; }
	bool complete { get; }
	Color color { get; }
	Sprite sprite { get; }
	Sprite largeSprite { get; }

	void SetDisplay(UIGoalImage d);
	void CountPoints(int p, int r);
	void StartTurn();
	void Rewind();
}
