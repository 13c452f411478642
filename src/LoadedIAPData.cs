/// <summary>
/// A product as the store reports it, handed to the IAP items once the product request returns.
/// </summary>
public class LoadedIAPData
{
	public string id;
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencyCode;
	public string buyText;
}
