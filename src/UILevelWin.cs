/*
 * Plays the level-complete sequence and then reveals the title, score and next button. Show
 * records the star count and next callback, fills in the score, and hands AnimateManhole to the
 * base popup's Show. AnimateManhole starts AnimateTitle, which in turn starts AnimateStars, so the
 * manhole drop, one to three star drops and ShowButtons run as a chain of timed coroutines. Next
 * closes the popup with the stored callback, and Awake and OnDestroy pair the login event
 * subscriptions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UILevelWin : UIPopup
{
	public Animation manholeAnimation;
	public Animation starAnimation0;
	public Animation starAnimation1;
	public Animation starAnimation2;
	public TweenVisible title;
	public TweenVisible score;
	public TweenVisible nextButton;
	public Text scoreText;
	public GameObject cameraParent;
	public UIScoreList scoreList;

	public GameObject inviteButton;
	public GameObject loginButton;

	public ParticleSystem manholeSlam;
	public ParticleSystem starPunch0;
	public ParticleSystem starPunch1;
	public ParticleSystem starPunch2;

	protected System.Action _nextCallback;
	protected int _starCount;
	protected bool _hideRestartButton;

	/// <summary>
	/// Star and manhole objects start hidden so none of them shows before AnimateManhole and
	/// AnimateStars switch each one on.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		manholeAnimation.gameObject.SetActive(false);
		starAnimation0.gameObject.SetActive(false);
		starAnimation1.gameObject.SetActive(false);
		starAnimation2.gameObject.SetActive(false);
		_TEMP_IL2CPPAnimationFix.AddAnimation(manholeAnimation);
		_TEMP_IL2CPPAnimationFix.AddAnimation(starAnimation0);
		_TEMP_IL2CPPAnimationFix.AddAnimation(starAnimation1);
		_TEMP_IL2CPPAnimationFix.AddAnimation(starAnimation2);

		GRFacebook.onLoggedIn += RefreshButtons;
		GRFacebook.onLoggedOut += RefreshButtons;
	}

	/// <summary>
	/// Removing the handlers stops the static login events from calling into a destroyed popup.
	/// </summary>
	void OnDestroy()
	{
		GRFacebook.onLoggedIn -= RefreshButtons;
		GRFacebook.onLoggedOut -= RefreshButtons;
	}

	public void Show(int stars, int score, System.Action onNext, System.Action onClose, bool hideRestart = false)
	{
		Debug.Log ("yyxx: UILevelWin  Show sd323 ");
		AndroidJavaClass jcv = new AndroidJavaClass("com.yyxx.infa.u2jgame");
		jcv.CallStatic("showPosAds", new object[] { "intervalgameover", "UILevelWin Show  intervalgameover  2323" });

		inviteButton.SetActive(false);
		loginButton.SetActive(false);
		cameraParent.SetActive(true);
		// The score list gets the organizedLevels entry indexed by the current
		// LevelConfig.levelId.
		scoreList.SetLevel(_TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId]);
		
		// Next and AnimateStars read these fields later, so they must be set before base.Show
		// starts the sequence.
		_nextCallback = onNext;
		_starCount = stars;
		_hideRestartButton = hideRestart;
		scoreText.text = Language.Get("SCORE") + ": " + score;

		SFXManager.PlaySound("level_win");

		// The loot crate button is shown only while a crate exists, and Hide turns it off again.
		if(LootCrateManager.currentCrate != null)
		{
			UIPersistentElements.instance.lootCrateButton.gameObject.SetActive(true);
		}

		base.Show(AnimateManhole, onClose);
	}

	public override void Hide (System.Action callback, float additionalDelay)
	{
		base.Hide (callback, additionalDelay);

		UIPersistentElements.instance.lootCrateButton.gameObject.SetActive(false);
	}
	
	public void Next()
	{
		Debug.Log ("yyxx: UILevelWin  Next asd322 ");
		// The argument is read before the ClosePopup override nulls the field, so the callback
		// still reaches the base close.
		ClosePopup(_nextCallback);
	}

	public void InviteFriends()
	{
		Debug.Log ("yyxx: UILevelWin  InviteFriends dsa2323 ");
		SZ3Facebook.InviteFriendsDialogue("level_win");
	}

	protected void AnimateManhole()
	{
		// WaitForSeconds runs on scaled time, so the coroutines below would stall if the time
		// scale were left at zero.
		Time.timeScale = 1.0f;
		manholeAnimation.gameObject.SetActive(true);
		manholeAnimation.Play("Victory_Manhole_Drop");
		StartCoroutine(AnimateTitle());
	}

	protected IEnumerator AnimateTitle()
	{
		yield return new WaitForSeconds(0.2f);
		manholeSlam.Play();
		SFXManager.PlaySound("manhole_drop");
		// AnimateStars begins length + 0.1 s after this coroutine starts: a 1.0 s drop starts it
		// at 1.1 s, shows the first star at 1.2 s and punches at 1.36 s.
		yield return new WaitForSeconds(manholeAnimation["Victory_Manhole_Drop"].length-0.1f);
		StartCoroutine(AnimateStars());
	}

	protected IEnumerator AnimateStars()
	{
		yield return new WaitForSeconds(0.1f);
		starAnimation0.gameObject.SetActive(true);
		starAnimation0.Play("Victory_Star_01");
		yield return new WaitForSeconds(0.16f);

		manholeAnimation.Play("Victory_Manhole_Punch");
		starPunch0.Play();
		manholeSlam.Play();
		SFXManager.PlaySound("star_drop");
		
		// A count of 0 or 1 stops after the first star, and each further star adds 0.16 s before
		// the buttons appear.
		if(_starCount <= 1)
		{
			ShowButtons();
			yield break;
		}

		starAnimation1.gameObject.SetActive(true);
		starAnimation1.Play("Victory_Star_02");
		yield return new WaitForSeconds(0.16f);

		manholeAnimation.Play("Victory_Manhole_Punch");
		starPunch1.Play();
		manholeSlam.Play();
		SFXManager.PlaySound("star_drop");

		if(_starCount <= 2)
		{
			ShowButtons();
			yield break;
		}

		starAnimation2.gameObject.SetActive(true);
		starAnimation2.Play("Victory_Star_03");
		yield return new WaitForSeconds(0.16f);

		manholeAnimation.Play("Victory_Manhole_Punch");
		starPunch2.Play();
		manholeSlam.Play();
		SFXManager.PlaySound("star_drop");

		ShowButtons();
	}

	protected void ShowButtons()
	{
		Debug.Log ("yyxx: UILevelWin  ShowButtons sadf323 ");
		title.Show();
		score.Show();
		nextButton.Show();
	}

	protected void RefreshButtons()
	{
		if(GRFacebook.loggedIn)
		{
			inviteButton.SetActive(false);
			loginButton.SetActive(false);
		}
		else
		{
			inviteButton.SetActive(false);
			loginButton.SetActive(false);
		}
	}


	protected override void ClosePopup(System.Action callback)
	{
		// With the field cleared, a later Next passes null instead of running the same callback
		// again.
		_nextCallback = null;
		base.ClosePopup(callback);
	}
}
