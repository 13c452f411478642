using UnityEngine;
using System;

/// <summary>
/// The UI that lives through scene loads: the top bar, the loading screen and the popups and
/// buttons that both the menu and the game open.
/// </summary>
public class UIPersistentElements : MonoBehaviour
{
	public static UIPersistentElements instance;

	public TweenVisible topBar;
	public TweenVisible loadingScreen;
	public UILevelInfo levelInfo;
	public UIGateInfo gateInfo;
	public UIDailyLevel dailyLevel;
	public UILootCratePopup cratePopup;
	public UILootCrateButton lootCrateButton;
	public UIChurnReward churnReward;
	public GameObject dyingLightButton;

	// Top bar items that show the saved progress.
	public UICurrencyDisplay goldDisplay;
	public UIEnergyDisplay energyDisplay;
	public UIPunchCard punchCard;
	public UIPunchCardButton punchCardButton;

	protected void Awake()
	{
		// One set for the whole run; a second copy removes itself.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	protected void Start()
	{
		// Progress is set up in Awake by the Initializer; without it the displays stay empty.
		if (!_TEMP_Progress.initialized)
			return;

		if (gateInfo != null)
			gateInfo.Initialize(_TEMP_Progress.gateEnergy, _TEMP_Progress.gateSkip);
		if (goldDisplay != null)
			goldDisplay.Initialize(_TEMP_Progress.progress.gold);
		if (energyDisplay != null)
			energyDisplay.Initialize(_TEMP_Progress.energy);
		if (punchCard != null)
			punchCard.Initialize(_TEMP_Progress.punchCard);
		if (punchCardButton != null)
			punchCardButton.Initialize(_TEMP_Progress.punchCard);
	}

	protected void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Covers the screen, then runs loadScene, which loads the next scene.
	/// </summary>
	public void BeginLoadScene(Action loadScene)
	{
		if (loadingScreen == null)
		{
			loadScene();
			return;
		}

		loadingScreen.Show(loadScene);
	}

	/// <summary>
	/// Uncovers the screen once the new scene is up; callback runs when it is uncovered.
	/// </summary>
	public void FinishLoadScene(Action callback)
	{
		if (loadingScreen == null)
		{
			if (callback != null)
				callback();
			return;
		}

		loadingScreen.Hide(callback);
	}

	/// <summary>
	/// At the start of a level: drops at once whatever popup was left open over the load, then
	/// uncovers the screen.
	/// </summary>
	public void Reset()
	{
		HideNow(levelInfo, levelInfo != null ? levelInfo.backgroundDim : null);
		HideNow(gateInfo, gateInfo != null ? gateInfo.backgroundDim : null);
		HideNow(dailyLevel, dailyLevel != null ? dailyLevel.backgroundDim : null);
		HideNow(cratePopup, cratePopup != null ? cratePopup.background : null);
		HideNow(churnReward, null);

		if (lootCrateButton != null)
			lootCrateButton.gameObject.SetActive(false);

		FinishLoadScene(null);
	}

	public void SetTopBarVisible(bool v)
	{
		if (topBar == null)
			return;

		if (v)
			topBar.Show();
		else
			topBar.Hide();
	}

	protected void HideNow(TweenVisible popup, TweenVisible dim)
	{
		if (popup != null && popup.visible)
			popup.visible = false;
		if (dim != null && dim.visible)
			dim.visible = false;
	}
}
