/// <summary>
/// Phase of one tracked touch as InputWrapper reports it; NONE while no camera owns the touch.
/// </summary>
public enum InputPhase
{
	NONE,
	BEGAN,
	HELD,
	STATIONARY,
	ENDED
}
