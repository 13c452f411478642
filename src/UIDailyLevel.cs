/*
 * Popup for the daily levels. Every show refreshes the levels and rebuilds the level buttons and
 * stars, and Update keeps them and the countdown current. Picking a level sets the level id and
 * runs the play callback in place of the close callback. The invite and login buttons follow the
 * login state through subscribed login events, which OnDestroy removes.
 */
using UnityEngine;
using System;

public class UIDailyLevel : UIPopup
{
	public UIDailyLevelButton[] levelButtons;
	public TweenVisible backgroundDim;
	public UIStarsList stars;
	public GameObject inviteButton;
	public GameObject loginButton;
	public UIDateTime timer;

	protected Action _playCallback;

	protected override void Awake()
	{
		base.Awake();

		GRFacebook.onLoggedIn += RefreshButtons;
		GRFacebook.onLoggedOut += RefreshButtons;

		timer.SetPrefix(Language.Get("TIME_REMAINING") + " ");
	}

	private void OnDestroy()
	{
		GRFacebook.onLoggedIn -= RefreshButtons;
		GRFacebook.onLoggedOut -= RefreshButtons;
	}
	
	private void Update()
	{
		// Rebuilds the buttons whenever the daily levels are refreshed, for example when the
		// countdown rolls over. Checked before reading the countdown, which re-picks on its own.
		if(DailyLevelManager.RefreshDailyLevels()) {
			Refresh();
		}

		timer.UpdateTime(DailyLevelManager.changeCountdown);
	}

	public void Show(Action onShown, Action onClosed, Action onPlayed, bool dimBackground=false)
	{ 
		Debug.Log("eldario: UIDailyLevel Show 11 action sd323");
		AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
		jc.CallStatic("showPosAds", "intervaldailychallenge", "UIDailyLevel Show  intervaldailychallenge"); 
		
		if(dimBackground) {
			backgroundDim.Show();
		}
		
		// Kept until a level is picked or the popup closes; ClosePopup clears it.
		_playCallback = onPlayed;
		
		RefreshButtons();
		
		Show(onShown, onClosed, 0);
	}
	
	public override void Show(Action callback, float additionalDelay)
	{
		DailyLevelManager.RefreshDailyLevels();
		Refresh();
		base.Show(callback, additionalDelay);
	}

	public void OnLevelButtonClicked(int level)
	{
		Debug.Log("eldario: UIDailyLevel OnLevelButtonClicked 22 action 333232  level:" + level);
		// The button's index is used directly as the index into the daily level list.
		LevelConfig.levelId = DailyLevelManager.dailyLevels[level].levelId;
		
		// Unregisters from the back button and clears both callbacks so only the play callback
		// fires; the popup itself is not closed here.
		BackButtonRegister.instance.UnRegisterListener(this);

		Action cb = _playCallback;
		_playCallback = _closeCallback = null;

		if(cb != null) {
			cb();
		}
	}

	public void InviteFriends()
	{
		Debug.Log("eldario: UIDailyLevel InviteFriends saf232");
	}
	
	protected void RefreshButtons()
	{
		bool loggedIn = GRFacebook.loggedIn;
		// Both buttons show only while logged out.
		inviteButton.SetActive(!loggedIn);
		loginButton.SetActive(!loggedIn);
	}

	protected void Refresh()
	{
		for(int i=0; i < levelButtons.Length; i++) {
			// Needs dailyLevels to have at least as many entries as levelButtons.
			levelButtons[i].SetLevel(DailyLevelManager.dailyLevels[i]);	
		}
		
		stars.Refresh();
	}

	protected override void ClosePopup(Action callback)
	{
		Debug.Log("eldario: UIDailyLevel ClosePopup asd2322");
		// The dim is hidden here even when Show was called without dimming.
		backgroundDim.Hide();
		_playCallback = null;
		
		base.ClosePopup(callback);
	}
}
