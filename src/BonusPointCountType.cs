/// <summary>
/// AMOUNT gives countValue points; RELATIVE gives what the goal still needs plus countValue.
/// </summary>
public enum BonusPointCountType
{
	AMOUNT,
	RELATIVE
}
