/// <summary>
/// How the world progress shapes a Weight: flat, linear or squared.
/// </summary>
public enum WeightInterpolation
{
	CONSTANT,
	LINEAR,
	QUADRATIC
}
