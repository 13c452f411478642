/// <summary>
/// The direction an animation segment moves the character: WALK along x, CLIMB and FALL along y.
/// </summary>
public enum AnimationMovementType
{
	WALK,
	CLIMB,
	FALL
}
