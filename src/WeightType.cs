/// <summary>
/// What a Weight's curve is read at: the goal progress, or the level progress.
/// </summary>
public enum WeightType
{
	GOALS,
	PROGRESS
}
