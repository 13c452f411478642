/// <summary>
/// A purchasable stock of a consumable, stored in a save file under its name plus "_amount". Buying
/// spends the refill currency through the base class and adds purchaseAmount, and Use takes one
/// away. Each change is written straight back to the file.
/// </summary>
public class CollectableCurrencyItem : CurrencyItem
{
	public const string amountKey = "_amount";
	
	protected SaveFile _file;
	protected string _name;
	
	public int amount { get; protected set; }
	public int purchaseAmount { get; protected set; }
	
	public CollectableCurrencyItem(SaveFile f, string n, int defaultAmount, int purchase, Currency c, int r, string dN) : base (c, r, dN)
	{
		_file = f;
		_name = n;
		amount = _file.GetInt(_name + amountKey, defaultAmount);
		purchaseAmount = purchase;
	}
	
	public override bool Purchase ()
	{
		if (!base.Purchase()) {
			return false;
		}
		
		amount += purchaseAmount;
		_file.SetInt(_name + amountKey, amount);
		return true;
	}
	
	public bool Use()
	{
		// At zero nothing is taken and false is returned.
		if (amount <= 0) {
			//Uh-oh.
			return false;
		}
		
		amount -= 1;
		_file.SetInt(_name + amountKey, amount);
		return true;
	}
	
	public void CopyFrom(CollectableCurrencyItem c)
	{
		// Copies only the count and writes it under this item's own key.
		amount = c.amount;
		_file.SetInt(_name + amountKey, amount);
	}
}
