/// <summary>
/// Kind of a path segment point: LEVEL, the zero default, or GATE.
/// </summary>
public enum LevelPathSegmentPointType
{
	LEVEL,
	GATE
}
