/*
 * Shows one SZ3FacebookUser's image and first name in a UI Image and Text. Assigning user moves
 * the onRefresh subscription from the old user to the new one, so later changes to that user
 * redraw the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFacebookUser : MonoBehaviour
{
    public UnityEngine.UI.Image userImage;
    public UnityEngine.UI.Text userName;

    protected SZ3FacebookUser _user;

    public SZ3FacebookUser user
    {
        get { return _user; }
        set
        {
            // Reassigning the same user returns early, which avoids adding a second onRefresh
            // handler.
            if (_user == value)
                return;

            if (_user != null)
                _user.onRefresh -= Refresh;

            _user = value;

            if (_user != null)
                _user.onRefresh += Refresh;

            Refresh();
        }
    }

    void OnDestroy()
    {
        if (_user != null)
            _user.onRefresh -= Refresh;
    }

    protected void Refresh()
    {
        // A null user clears both the sprite and the name.
        if (_user == null)
        {
            userImage.sprite = null;
            userName.text = string.Empty;
        }
        else
        {
            userImage.sprite = _user.image;
            userName.text = _user.firstName;
        }
    }
}
