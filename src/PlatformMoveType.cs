/// <summary>
/// The axis a MovingPlatform travels along. Stored as a byte in level files.
/// </summary>
public enum PlatformMoveType
{
	NONE,
	HORIZONTAL,
	VERTICAL
}
