/// <summary>
/// What a path's point times run along: the length walked, or x or y alone.
/// </summary>
public enum PathOrientation
{
	DISTANCE,
	X,
	Y
}
