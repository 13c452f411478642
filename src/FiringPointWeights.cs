/// <summary>
/// How well one firing point reaches the spawns of the three segments on its screen, made by
/// LevelSpawns.CalculateFiringPointWeights: this[0] for the firing point's own segment, this[1]
/// and this[2] for the two to its right. Each holds one weight per spawn index of its segment, in
/// the segment's sorted order.
/// </summary>
public class FiringPointWeights
{
	protected float[][] _segments;

	public FiringPointWeights(float[] s0, float[] s1, float[] s2)
	{
		_segments = new float[][] { s0, s1, s2 };
	}

	public float[] this[int offset]
	{
		get { return _segments[offset]; }
	}
}
