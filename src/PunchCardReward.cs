/// <summary>
/// One stamp's reward on a PunchCard: an amount of a currency.
/// </summary>
public class PunchCardReward
{
	public Currency currency { get; protected set; }
	public int amount { get; protected set; }

	public PunchCardReward(Currency c, int a)
	{
		currency = c;
		amount = a;
	}

	public void Give()
	{
		currency.Give(amount);
	}
}
