/// <summary>
/// How the world progress shapes a Weight; only flat is used.
/// </summary>
public enum WeightInterpolation
{
	CONSTANT
}
