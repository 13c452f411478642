/*
 * A purchase popup that binds each item slot to the matching SZ3IAP.gold entry in Start and buys
 * whichever slot is marked selected. Refresh keeps the slots and the three status objects in step
 * with the store state, and it also runs whenever SZ3IAP.onRefresh fires. The Show overloads can
 * dim the background, ask GRInAppPurchase to load items if it is neither loading nor loaded, and
 * then refresh the view. ClosePopup removes the dim if Show added it.
 */
using UnityEngine;

public class UIIAPMenu : UIPopup {
	public UIIAPItem[] items;
	public int selectedIndex;

	public TweenVisibleBase dim;
	
	public GameObject loadingIndicator;
	public GameObject storeAvailableIndicator;

	public TweenVisible backgroundDim;

	protected bool _dimBackground = false;

	public GameObject purchaseButton;
	protected override void Start() {
		base.Start();
		
		// Unsubscribed again in OnDestroy, so a destroyed menu is not refreshed by later store
		// events.
		SZ3IAP.onRefresh += Refresh;

		for (int i = 0; i < items.Length; i++) {
			// Slot i takes gold entry i, so SZ3IAP.gold needs at least items.Length entries or
			// this indexing throws.
			items[i].Initialize(SZ3IAP.gold[i], this);
		}
	}

	private void OnDestroy () {
		SZ3IAP.onRefresh -= Refresh;
	}

	public void Show (int amount, System.Action onClose, bool dimBackground, string path) {
		Debug.Log("yyxx: UIIAPMenu  Show  33 sdf323 ");
			
		_dimBackground = dimBackground;
		SZ3IAP.iapPath = path;
		SZ3IAP.iapAmount = amount;

		if (_dimBackground) {
			backgroundDim.Show();
		}

		// The overload below sets SZ3IAP.iapPath to null and iapAmount to 0, so both are assigned
		// again after it returns.
		Show(null, onClose, 0.0f);

		SZ3IAP.iapPath = path;
		SZ3IAP.iapAmount = amount;
	}

	public void Show(string path)
	{
		Debug.Log("yyxx: UIIAPMenu  Show  11 sdf323 ");
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("showPosAds", new object[]{"videogetgold", "UIIAPMenu Show videogetgold"});
	}

	public override void Show (System.Action callback, float additionalDelay) {
		Debug.Log("yyxx: UIIAPMenu  Show  22 sdf323 ");
			
		_dimBackground = true;

		if (_dimBackground) {
			backgroundDim.Show();
		}

		items[selectedIndex].selected = true;

		base.Show(callback, additionalDelay);

		// A load is requested at most once per state: while one runs, or after items are loaded,
		// reopening the menu does not request another.
		if ((!GRInAppPurchase.loadingItems) && (!GRInAppPurchase.itemsLoaded)) {
			GRInAppPurchase.LoadItems();
		}

		SZ3IAP.iapPath = null;
		SZ3IAP.iapAmount = 0;

		Refresh();

		items[selectedIndex].selected = true;
	}

	public void Refresh () {
		bool available = false;

		for (int i = 0; i < items.Length; i++) {
			items[i].Refresh();

			available |= items[i].available;
		}

		loadingIndicator.SetActive(GRInAppPurchase.loadingItems);
		// Exactly one of the three objects ends up active: loading shows the loading indicator;
		// otherwise the purchase button shows only when items are loaded and some slot is
		// available, and this indicator shows in every other case.
		storeAvailableIndicator.SetActive((!GRInAppPurchase.itemsLoaded || !available) && !GRInAppPurchase.loadingItems);
		purchaseButton.SetActive(available && GRInAppPurchase.itemsLoaded && !GRInAppPurchase.loadingItems);

		if (dim.visible) {
			dim.Hide();
		}
	}

	public void OnItemSelected (UIIAPItem item) {
		for (var i = 0; i < items.Length; i++) { 
			if (items[i] != item) {
				items[i].selected = false;
			}
		}
	}

	/// <summary>
	/// Buys the first slot marked selected and stops; if no slot is selected nothing happens.
	/// </summary>
	public void PurchaseSelectedItem () {	
		for (int i = 0; i < items.Length; i++) {
			if (items[i].selected) {
				items[i].item.Purchase();
				return;
			}
		}
	}

	protected override void ClosePopup(System.Action callback) {
		if (_dimBackground) {
			backgroundDim.Hide();
		}

		base.ClosePopup(callback);
	}
}
