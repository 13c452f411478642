using System.Collections.Generic;

namespace com.amazon.device.iap.cpt{
	public delegate void PurchaseResponseDelegate (PurchaseResponse eventName);

	/// <summary>
	/// Offers a bare success callback, one that takes a string-keyed object dictionary, and an
	/// error callback that takes an AmazonException.
	/// </summary>
	public interface IDelegator
	{
		void ExecuteSuccess ();
		void ExecuteSuccess (Dictionary<string, object> objDict);
		void ExecuteError (AmazonException e);
	}
}
