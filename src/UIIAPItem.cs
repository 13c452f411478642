/*
 * One store item entry, shown only while purchases are loaded and the item is available. Its
 * toggle reports selection to the owning UIIAPMenu, and it locks itself while selected. Initialize
 * must come before any other use because it sets the item and menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIAPItem : MonoBehaviour
{
    public Toggle toggle;
    public Text price;
    public Text amount;
    public Image icon;

    protected UIIAPMenu _menu;

    public StoreItem item { get; protected set; }
    public bool available
    {
        get
        {
            // Checks itemsLoaded first, so item.available is only read once purchases have loaded.
            return GRInAppPurchase.itemsLoaded && item.available;
        }
    }

    public bool selected
    {
        get { return toggle.isOn; }
        set { toggle.isOn = value; }
    }

    public void Initialize(StoreItem item, UIIAPMenu menu)
    {
        this.item = item;
        _menu = menu;
        // Each call adds another listener, so calling Initialize twice would notify the menu twice
        // per change.
        toggle.onValueChanged.AddListener(OnValueChanged);

        Refresh();
    }

    public void Refresh()
    {
        gameObject.SetActive(available);
        price.text = item.buyText;

        amount.text = item.amount.ToString();
        icon.sprite = item.icon;
    }
    
    public void OnValueChanged(bool selected)
    {
        // A selected toggle is disabled so clicking it cannot deselect it; it is enabled again
        // when set off from code.
        toggle.enabled = !selected;

        if (!selected)
            return;

        _menu.OnItemSelected(this);
    }
}
