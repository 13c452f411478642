/// <summary>
/// Prices a refill as the base cost plus a per-step increment times a count. For example, cost 10,
/// increment 5 and count 3 gives 25. Purchase spends that total, and CheckCanPurchase compares it
/// with the currency amount.
/// </summary>
public class IncrementalCurrencyItem : CurrencyItem
{
	public int refillIncrement { get; protected set; }

	public IncrementalCurrencyItem(Currency c, int refill, int increment, string dN) : base(c, refill, dN)
	{
		refillIncrement = increment;
	}

	public virtual bool Purchase(int incrementCount)
	{
		if (refillCurrency.Spend(refillCost + (incrementCount * refillIncrement)) == false)
		{
			return false;
		}

		return true;
	}
	
	public virtual bool CheckCanPurchase(int incrementCount)
	{
		return refillCost + (incrementCount * refillIncrement) <= refillCurrency.amount;
	}
	
	public virtual int GetTotalRefillCost(int incrementCount)
	{
		return refillCost + (incrementCount * refillIncrement);
	}
}
