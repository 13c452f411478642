/*
 * Refresh sets this login button's active state from GRFacebook's initialized and logged-in flags
 * and the disable field. Awake runs Refresh once and then subscribes it to five GRFacebook events,
 * so the state is recomputed on each initialization, login result or logout. OnClick hides the
 * button and starts a login through SZ3Facebook, passing path along.
 */
using UnityEngine;

public class UIFacebookButton : MonoBehaviour
{
    public bool disable;
	public string path;

    void Awake()
    {
        Refresh();

        // These handlers are static events, so each must be removed again in OnDestroy.
        GRFacebook.onInitialized += Refresh;
        GRFacebook.onLoggedIn += Refresh;
        GRFacebook.onLoggedInFailed += Refresh;
        GRFacebook.onLoggedInCancelled += Refresh;
        GRFacebook.onLoggedOut += Refresh;
		
		gameObject.active = false;
    }

    void OnDestroy()
    {
        // Removes the same five handlers added in Awake so the static events stop holding and
        // calling this component after it is destroyed.
        GRFacebook.onInitialized -= Refresh;
        GRFacebook.onLoggedIn -= Refresh;
        GRFacebook.onLoggedInFailed -= Refresh;
        GRFacebook.onLoggedInCancelled -= Refresh;
        GRFacebook.onLoggedOut -= Refresh;
    }

    public void OnClick()
    {
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
		jc.CallStatic("logi", "UIFacebookButton OnClick  asdf  3");
		gameObject.SetActive(false);
		// The button is hidden before the login starts; a later login event runs Refresh again and
		// recomputes the state.
		SZ3Facebook.Login(path);
    }

    protected void Refresh()
    {
        gameObject.SetActive((GRFacebook.initialized && !GRFacebook.loggedIn) && !disable);
		gameObject.active = false;
    }
}
