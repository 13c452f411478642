/// <summary>
/// How the character leaves a path point. Stored as a byte in level files. The path editor lays
/// horizontal legs as WALK and the mover runs them, so RUN is the same value as WALK.
/// </summary>
public enum PlayerPointType
{
	WALK,
	RUN = WALK,
	CLIMB,
	FALL,
	SLIDE,
	STOP
}
