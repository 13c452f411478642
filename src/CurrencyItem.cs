/// <summary>
/// Something bought for refillCost of refillCurrency. canPurchase compares the cost with the
/// balance, and Purchase spends it, changing nothing and returning false when the balance is too
/// low.
/// </summary>
public class CurrencyItem
{
	public Currency refillCurrency { get; protected set; }
	public int refillCost { get; protected set; }
	public string displayName { get; protected set; }

	public CurrencyItem(Currency c, int refill, string dN)
	{
		refillCurrency = c;
		refillCost = refill;
		displayName = dN;
	}
	
	public bool canPurchase {
		get {
			return refillCost <= refillCurrency.amount;
		}
	}

	public virtual bool Purchase()
	{
		if (!refillCurrency.Spend(refillCost)) {
			return false;
		}
		
		return true;
	}
}
