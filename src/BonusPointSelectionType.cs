/// <summary>
/// Which zombie goals a points bonus goes to.
/// </summary>
public enum BonusPointSelectionType
{
	ALL,
	MOSTNEEDED,
	LEASTNEEDED
}
