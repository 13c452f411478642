/// <summary>
/// Swipe state of a touch; SWIPEHELD follows the first detected direction until the touch ends.
/// </summary>
public enum SwipePhase
{
	NONE,
	SWIPELEFT,
	SWIPERIGHT,
	SWIPEUP,
	SWIPEDOWN,
	SWIPEHELD
}
