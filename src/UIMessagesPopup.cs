/*
 * Messages popup whose buttons follow login and request state. RefreshButtons runs on Show and on
 * login, logout and request-refresh events from Awake until OnDestroy, and the background dim
 * follows Show and Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessagesPopup : UIPopup
{
	public TweenVisible backgroundDim;
	public GameObject acceptAllButton;
	public GameObject loginButton;
	public GameObject loginMessage;
	public GameObject noMessagesMessage;

	protected override void Awake()
	{
		base.Awake();

		GRFacebook.onLoggedIn += RefreshButtons;
		GRFacebook.onLoggedOut += RefreshButtons;
		SZ3Facebook.onRequestsRefreshed += RefreshButtons;
	}

	protected void OnDestroy()
	{
		GRFacebook.onLoggedIn -= RefreshButtons;
		GRFacebook.onLoggedOut -= RefreshButtons;
		SZ3Facebook.onRequestsRefreshed -= RefreshButtons;
	}

	public override void Show(System.Action callback, float additionalDelay)
	{
		base.Show(callback, additionalDelay);
		RefreshButtons();
		backgroundDim.Show();
	}
	
	public override void Hide (System.Action callback, float additionalDelay)
	{
		base.Hide (callback, additionalDelay);
		backgroundDim.Hide();
	}

	protected void RefreshButtons()
	{
		// When logged in, accept-all shows if there are requests and the empty message shows if
		// there are none; when logged out, only the login button and login message show.
		bool loggedIn = GRFacebook.loggedIn;

		acceptAllButton.SetActive(loggedIn && SZ3Facebook.facebookRequests.Count>0);
		noMessagesMessage.SetActive(loggedIn && SZ3Facebook.facebookRequests.Count==0);
		loginButton.SetActive(!loggedIn);
		loginMessage.SetActive(!loggedIn);
	}
}
