/*
 * One row in the friend selector. It forwards its item to an embedded UIFacebookUser display and
 * exposes its Toggle as selected. Initialize and Refresh bind the item and turn the toggle on, so
 * friends start out selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendSelectorListElement : UIListElement<SZ3FacebookUser>
{
    public UIFacebookUser user;
    public Toggle selectedToggle;
    public Image toggleImage;

    public Sprite onSprite;
    public Sprite offSprite;

    public bool selected
    {
        get { return selectedToggle.isOn; }
        // The selection lives only in the Toggle; no separate flag is kept.
        set { selectedToggle.isOn = value; } 
    }

    public void Reset()
    {
        selectedToggle.isOn = true;
    }

    public override void Initialize(UIList<SZ3FacebookUser> parent, int listIndex)
    {
		Debug.Log("eldario: UIFriendSelectorListElement  Initialize aa ");
        base.Initialize(parent, listIndex);
        Refresh();
    }


    public override void Refresh()
    {
        base.Refresh();

        user.user = item;
        // Every refresh selects the row again, so rebinding discards a prior deselection.
        selectedToggle.isOn = true;
    }

    public void OnToggle(bool toggled)
    {
        // Swaps the toggle sprite to match its state.
        toggleImage.sprite = (toggled) ? onSprite : offSprite;
    }
}
