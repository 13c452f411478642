/*
 * Holds a currency balance loaded from a save file. The balance changes through Spend and Give,
 * which notify listeners with the signed change. Changes reach the file only when Save is called.
 * Reload reads the balance back and keeps the current one if the key is missing.
 */
using System;

public class Currency
{
	public event Action<int> onAmountChanged;

	public const string amountKey = "_amount";

	public int amount { get; protected set; }
	public string displayName { get; protected set; }
	
	protected string _name;
	protected string _displayName;
	
	public Currency(SaveFile file, string name, int defaultAmount, string dN)
	{
		_name = name;
		amount = file.GetInt(_name + amountKey, defaultAmount);
		displayName = dN;
	}
	
	public void Save(SaveFile file)
	{
		file.SetInt(_name + amountKey, amount);
	}

	public bool Spend(int cost)
	{
		// If the cost is above the balance, nothing changes, no event fires and false is returned.
		if (cost > amount) {
			//Whoops.
			return false;
		}

		amount -= cost;
		if (onAmountChanged != null) {
			onAmountChanged(-cost);
		}
		return true;
	}
	
	public void Give(int count)
	{
		amount += count;
		if (onAmountChanged != null) {
			onAmountChanged(count);
		}
	}
	
	public void CopyFrom(Currency c)
	{
		// Raises no event and does not save.
		amount = c.amount;
	}

	public void Reload(SaveFile file)
	{
		amount = file.GetInt(_name + amountKey, amount);
	}
}
