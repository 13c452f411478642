/*
 * Runs the in-level HUD. It shows and hides the bars, answers the back button while registered,
 * and sends end-of-level results to popups and scene loads. Initialize has to run before Update,
 * which reads _manager every frame. Each scene change goes through
 * UIPersistentElements.BeginLoadScene with a callback. That callback cleans up animations, sets
 * LevelConfig.reload, and loads the scene either at once or after a 0.1 s coroutine, depending on
 * what an SZ3Ads call returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _TEMP_Hud : MonoBehaviour, IBackButtonListener {
	public UIShotCounter shotCounter;
	public UIGoalDisplay goals;
	public UIPointManager points;	
	public UIGoalSummary goalSummary;
	public UILevelWin levelWin;
	public UILevelLose levelLose;
	public UIQuitLevel quitLevel;
	public UIContinueScreen continueScreen;
	public UIRewind rewindScreen;
	public TweenVisible topBar;
	public TweenVisible bottomBar;
	public UITutorialText tutorialText;
	public UIStarDisplay stars;
	public UIReviewBribe reviewBribe;
	public TweenVisible backgroundDim;
	public UILastStand lastStand;
	public UIRampage rampage;
	public Button rewindButton;
	public Button restartButton;
	public UIButtonHighlight rewindButtonHighlight;
	public Button menuButton;
	public TweenVisible menuButtonTween;
	public CanvasGroup topBarGroup;
	public CanvasGroup bottomBarGroup;
	public TweenVisible finishGameBackgroundDim;
	public UIJumpScare jumpScare;
	
	protected IGoal[] _goals;
	protected bool _wonLevel;
	protected bool _firstWin;
	protected LevelManager _manager;
	protected bool _rewindTutorial;
	protected float _fadeStartValue;
	protected GoKitLite.TweenReference _fadeTween;
	
	void Awake() {
		// GoKitLite is initialized here, ahead of the tweens this HUD starts through
		// GoKitLite.instance.
		GoKitLite.init();
	}
	
	void Start() {
		// The reset is skipped when no UIPersistentElements instance exists.
		if (!UIPersistentElements.instance) {
			return;
		}
		
		UIPersistentElements.instance.Reset();
		UIPersistentElements.instance.SetTopBarVisible(false);
	}
	
	void Update() {
		// Before progress is initialized, rewind counts as available. After that it needs the
		// unlock or the rewind tutorial, and a single-screen level always hides it.
		bool rewindAvailable = true;
		if (_TEMP_Progress.initialized) {
			rewindAvailable = _TEMP_Progress.progress.unlockedRewind || _rewindTutorial;
		}
		rewindAvailable &= !_manager.singleScreen;
		
		// SetActive is only called when the state actually changes.
		if (rewindButton.gameObject.activeSelf != rewindAvailable) {
			rewindButton.gameObject.SetActive(rewindAvailable);
		}
		rewindButton.interactable = _manager.rewindAvailable;
	}
	
	public void ShowHUD() {
		topBar.Show();
		bottomBar.Show();
		
		// The HUD listens to the back button only while it is shown, and HideHUD stops that.
		BackButtonRegister.instance.RegisterListener(this);
	}
	
	public void HideHUD() {
		topBar.Hide();
		bottomBar.Hide();
		
		BackButtonRegister.instance.UnRegisterListener(this);
	}
	
	public void ShowButtons() {
		goals.FadeGoalsIn();
		_fadeTween.stop(false);
		// Both bars fade from the top bar's current alpha, so an interrupted fade goes on without
		// a jump.
		_fadeStartValue = topBarGroup.alpha;
		_fadeTween = GoKitLite.instance.customAction(transform, 0.2f, DoFadeBarsIn, 0, GoKitLiteEasing.Quadratic.EaseOut, false).getReference();
		
		menuButton.interactable = true;
		rewindButton.enabled = true;
		BackButtonRegister.instance.RegisterListener(this);
	}
	
	public void HideButtons() {
		goals.FadeGoalsOut();
		_fadeTween.stop(false);
		_fadeStartValue = topBarGroup.alpha;
		// DoFadeBarsOut stops at an alpha of 0.25, so the bars dim but stay visible.
		_fadeTween = GoKitLite.instance.customAction(transform, 0.2f, DoFadeBarsOut, 0, GoKitLiteEasing.Quadratic.EaseIn, false).getReference();
		
		menuButton.interactable = false;
		rewindButton.enabled = false;
		BackButtonRegister.instance.UnRegisterListener(this);
	}
	
	public void ShowCounters() {
		bottomBar.Hide();
		goals.ShowCounters();
	}
	
	public void CollectCounters(Action callback, bool lastShot=false) {
		// On the last shot the bottom bar stays hidden.
		if (!lastShot) {
			bottomBar.Show();
		}
		goals.CollectCounters(callback);
	}
	
	public void RewindTutorial() {
		_rewindTutorial = true;
		topBar.Hide();
		backgroundDim.Show();
		// The shot counter is hidden during the rewind tutorial and turned back on in OnRewind.
		shotCounter.gameObject.SetActive(false);
		tutorialText.Show("Press the rewind button to try that shot again!");
	}
	
	public void Rewind() {
		// If the tutorial text is showing, it is hidden first and Rewind runs again as its
		// callback, so the rewind screen opens only after the text has gone.
		if (tutorialText.visible) {
			tutorialText.Hide(Rewind);
			return;
		}

		HideHUD();
		backgroundDim.Show();
		rewindScreen.Show(_TEMP_Progress.levelRewind, OnRewind, OnPopupClosed);
	}
	
	public void Initialize(LevelManager m, IGoal[] goals, int shots) {
		_manager = m;
		_goals = goals;
		shotCounter.Initialize(shots);
		// Single-screen levels show the restart button in place of rewind.
		rewindButton.gameObject.SetActive(!m.singleScreen);
		restartButton.gameObject.SetActive(m.singleScreen);
	}
	
	public void UseBullet() {
		shotCounter.UseShot();
	}
	
	public void FinishGame(int stars, int score) {
		HideHUD();
		// Any star count above zero counts as a win, and a negative level index is passed to the
		// win screen as a flag.
		_wonLevel = stars > 0;
		_firstWin = false;
		
		LevelInfo info = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId];
		if (_wonLevel) {
			finishGameBackgroundDim.Show();
			levelWin.Show(stars, score, NextLevel, ReturnToMenu, info.index<0); 
		} else {
			backgroundDim.Show();
			levelLose.Show(_goals, _manager.characterPrefab.loseSprite, Restart, Exit);
		}
	}
	
	public void ShowMenu() {
		if (_manager.singleScreen) {
			OnExit();
			return;
		}
		
		HideHUD();
		backgroundDim.Show();
		quitLevel.Prompt(OnExit, OnPopupClosed);
	}
	
	public void NextLevel() {
		// A non-negative level index drops a level-win crate, otherwise a challenge-win crate.
		// Both ways of closing the crate popup go on to OnNextLevel.
		LootCrate crate = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId].index >= 0 ? 
			LootCrateManager.DropLevelWinCrate() : LootCrateManager.DropChallengeWinCrate();
		if (crate != null) {
			UIPersistentElements.instance.cratePopup.Show(crate, OnNextLevel, OnNextLevel, false);
		} else {
			OnNextLevel();
		}
	}
	
	public void ReturnToMenu() {
		OnExit();
	}
	
	public void Restart() {
		OnRestart();
	}
	
	public void Exit() {
		OnExit();
	}
	
	public void ReplayLevel() {
		UIPersistentElements.instance.BeginLoadScene(DoReloadLevel);
	}
	
	public void PlayNextLevel() {
		UIPersistentElements.instance.BeginLoadScene(DoLoadNextLevel);
	}
	
	public void ContinuePrompt(IGoal[] goals, int usedContinues, Action accept, Action decline) {
		bottomBar.Hide();
		float currentPoints = 0;
		float needPoints = 0;
		for (int i = 0; i < goals.Length; i++) {
			// Each goal adds at most its required amount, so overshooting one goal does not make
			// up for another. Needs of 10 and 5 with counts of 12 and 2 give (10+2)/15 = 0.8.
			currentPoints += Mathf.Min(goals[i].amountNeeded, goals[i].count);
			needPoints += goals[i].amountNeeded;
		}
		
		continueScreen.Show(_TEMP_Progress.levelContinue, usedContinues, currentPoints/needPoints, accept, decline);
	}
	
	public void Rampage(Action callback) {
		HideHUD();
		// The HUD comes back before the caller's callback runs.
		rampage.Rampage(() => {
			ShowHUD();
			if (callback != null) {
				callback();
			}
		});
	}

	public void CompleteGoals() {
		SetGoalsComplete(true);
	}
	
	public void RevertGoals() {
		SetGoalsComplete(false);
	}
	
	// A complete goal shows its checkmark in place of its count; a rampage shows it on every goal.
	protected void SetGoalsComplete(bool all) {
		// The loop stops at the shorter of the goals and the goal images, so any extra entries on
		// either side are left alone.
		for (int i = 0; i < _goals.Length && i < goals.goalImages.Length; i++) {
			bool complete = all || _goals[i].complete;
			// The count text and the checkmark swap alpha, so exactly one of them is visible.
			goals.goalImages[i].goalText.color = new Color(1f, 1f, 1f, complete ? 0f : 1f);
			goals.goalImages[i].checkMark.color = new Color(1f, 1f, 1f, complete ? 1f : 0f);
		}
	}

	public void OnBackButtonClicked() {
		ShowMenu();
	}
	
	protected void OnRewind() {
		// The HUD is restored and the tutorial state cleared before the manager performs the
		// rewind.
		OnPopupClosed();
		if (_rewindTutorial) {
			shotCounter.gameObject.SetActive(true);
		}
		_rewindTutorial = false;
		
		_manager.Rewind();
	}
	
	protected void OnRestart() {
		LevelInfo info = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId];
		// A regular level (index 0 or above) shows its info popup. Otherwise, if a gate level is
		// in progress, the popup shows the gate keyed by currentLevel. In any other case the level
		// reloads at once.
		if (info.index >= 0) {
			UIPersistentElements.instance.levelInfo.Show(info, info.goalImages, ReplayLevel, OnExit, false);
		} else if (_TEMP_Progress.progress.currentGateLevel >= 0) {
			GateInfo gate = _TEMP_Progress.levelsDirectory.organizedGates[_TEMP_Progress.progress.currentLevel];
			UIPersistentElements.instance.gateInfo.Show(gate, _TEMP_Progress.progress.currentGateLevel, ReplayLevel, OnExit, OnExit, false);
		} else {
			ReplayLevel();
		}
	}
	
	protected void OnNextLevel() {
		LevelInfo info = _TEMP_Progress.levelsDirectory.organizedLevels[LevelConfig.levelId];
		if (info.index < 0) {
			UIPersistentElements.instance.dailyLevel.Show(null, OnExit, PlayNextLevel, false);
		} else {
			int nextLevelIndex = info.index + 1;
			// Returns to the menu after the last level, from index 0, or when the next index
			// starts a gate. With 10 levels at index 3 and no gate at 4, the popup for levels[4]
			// is shown.
			if (nextLevelIndex >= _TEMP_Progress.levelsDirectory.levels.Length || info.index == 0) {
				OnExit();
			} else if (_TEMP_Progress.levelsDirectory.organizedGates.ContainsKey(nextLevelIndex)) {
				OnExit();
			} else {
				LevelInfo nextInfo = _TEMP_Progress.levelsDirectory.levels[nextLevelIndex];
				UIPersistentElements.instance.levelInfo.Show(nextInfo, nextInfo.goalImages, PlayNextLevel, OnExit, false);
			}
		}
	}
	
	protected void OnExit() {
		UIPersistentElements.instance.BeginLoadScene(DoLoadMenu); 
	}
	
	protected void OnPopupClosed() {
		ShowHUD();
		backgroundDim.Hide();
	}
	
	protected void DoLoadMenu() {
		_TEMP_IL2CPPAnimationFix.CleanupAnimations();
		LevelConfig.reload = false;
		// Because of the && short-circuit, SZ3Ads.ReturnToMenu is only called when the first group
		// of conditions holds. A true result loads the menu through the 0.1 s coroutine.
		if ((!_TEMP_Progress.punchCard.rewardAvailable || _TEMP_Progress.progress.currentLevel <= 2 || !GRAds.videoAvailable)
			&& SZ3Ads.ReturnToMenu(_manager.singleScreen)) {
			StartCoroutine(DoLoadLevel("menu"));
		} else { // start loading level without waiting
			Application.LoadLevel("menu");
		}
	}
	
	protected void DoReloadLevel() {
		_TEMP_IL2CPPAnimationFix.CleanupAnimations();
		
		// The reload flag is true only on this replay path, and the other two loaders clear it.
		LevelConfig.reload = true;
		// Single-screen levels never call the ad hook and always load at once.
		if (!_manager.singleScreen && SZ3Ads.RestartLevel(false)) {
			StartCoroutine(DoLoadLevel("game"));
		} else { // start loading level without waiting
			Application.LoadLevel("game");
		}
	}
	
	protected void DoLoadNextLevel() {
		_TEMP_IL2CPPAnimationFix.CleanupAnimations();
		
		LevelConfig.reload = false;
		if (SZ3Ads.NextLevel(_manager.singleScreen)) {
			StartCoroutine(DoLoadLevel("game"));
		} else { // start loading level without waiting
			Application.LoadLevel("game");
		}
	}
	
	protected void DoFadeBarsIn(Transform trans, float t) {
		float f = Mathf.Lerp(_fadeStartValue, 1, t);
		topBarGroup.alpha = f;
		bottomBarGroup.alpha = f;
	}
	
	protected void DoFadeBarsOut(Transform trans, float t) {
		float f = Mathf.Lerp(_fadeStartValue, .25f, t);
		topBarGroup.alpha = f;
		bottomBarGroup.alpha = f;
	}
	
	protected IEnumerator DoLoadLevel(string level) {
		// A short wait before loading is used whenever the ad call returned true.
		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel(level);
	}
}
