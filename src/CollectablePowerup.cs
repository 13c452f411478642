/// <summary>
/// A collectable item that also carries a description; storing and buying are inherited unchanged.
/// </summary>
public class CollectablePowerup : CollectableCurrencyItem
{
	public string description { get; protected set; }
	
	public CollectablePowerup(string desc, SaveFile f, string n, int defaultAmount, int purchase, Currency c, int r, string dN)
		: base(f, n, defaultAmount, purchase, c, r, dN)
	{
		description = desc;
	}
}
