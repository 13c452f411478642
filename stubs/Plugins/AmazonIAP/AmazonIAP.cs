// Stand-in for the Amazon In-App Purchasing plugin's types (vendor SDK not available here).
using System;

namespace com.amazon.device.iap.cpt
{
	public class PurchaseResponse
	{
	}

	public class AmazonException : Exception
	{
	}
}
