/*
 * Refresh sets this logout button's active state from GRFacebook being initialized and logged in
 * and from the disable field. The state is recomputed on initialization, login and logout events.
 * OnClick hides the button and calls GRFacebook.Logout.
 */
using UnityEngine;

public class UIFacebookLogoutButton : MonoBehaviour
{
    public bool disable;

    void Awake()
    {
        Refresh();

        GRFacebook.onInitialized += Refresh;
        GRFacebook.onLoggedIn += Refresh;
        // Only three events are subscribed here, so failed or cancelled logins do not trigger a
        // Refresh.
        GRFacebook.onLoggedOut += Refresh;
		
		gameObject.active = false;
    }

    /// <summary>
    /// Must remove exactly the three handlers added in Awake.
    /// </summary>
    void OnDestroy()
    {
        GRFacebook.onInitialized -= Refresh;
        GRFacebook.onLoggedIn -= Refresh;
        GRFacebook.onLoggedOut -= Refresh;
    }

    public void OnClick()
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
		jc.CallStatic("logi", "UIFacebookLogoutButton OnClick  sadfa  3");
		
		gameObject.SetActive(false);
        GRFacebook.Logout();
    }

    protected void Refresh()
    {
        gameObject.SetActive((GRFacebook.initialized && GRFacebook.loggedIn) && !disable);
		gameObject.active = false;
    }
}
