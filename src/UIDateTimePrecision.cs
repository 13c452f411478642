/// <summary>
/// Each step adds a larger unit in front of the seconds.
/// </summary>
public enum UIDateTimePrecision
{
	MINUTE,
	HOUR,
	DAY
}
