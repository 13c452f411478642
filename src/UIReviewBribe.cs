/*
 * Review prompt that opens on the bribe screen with the email and review screens hidden. ReviewApp
 * opens the Play Store review page and Email opens a feedback composer; both then hide through
 * Close, which passes the stored close callback to Hide.
 */
using UnityEngine;

public class UIReviewBribe : TweenVisible
{
	public TweenVisibleBase bribeScreen;
	public TweenVisibleBase emailScreen;
	public TweenVisibleBase reviewScreen;

	protected System.Action _closeCallback;


	// ============================================
	// METHODS
	// ============================================

	public void ShowWithCloseCallback(System.Action closeCallback)
	{
		bribeScreen.visible = true;
		emailScreen.visible = false;
		reviewScreen.visible = false;
		_closeCallback = closeCallback;
		Show();
	}

	public void ReviewApp()
	{
		EtceteraAndroid.openReviewPageInPlayStore(false);
		Close();
	}

	public void Email()
	{
		EtceteraAndroid.showEmailComposer("contact@studio.example", "Stupid Zombies 3 Feedback", string.Empty, false);
		Close();
	}

	public void Close()
	{
		Hide(_closeCallback);
	}
}
