/*
 * Starts the app's services in Awake, then loads the menu scene after a wait. A load starts from
 * Start and can start again on sync success, sync failure or a failed credential refresh. Each
 * load waits 15 frames, then up to five seconds for achievements to finish initializing, then 0.3
 * seconds more. OnDestroy removes the handlers that Awake subscribes.
 */
using System.Collections;
using UnityEngine;

public class Initializer : MonoBehaviour
{
	public GameObject splashScreen;
	
	public UIPopup dyingLightPopup;
	
	public Initializer()
	{
	}
	
	void Awake()
	{
		// Don't bother initializing if we're about to lift off
		if (Application.genuine == false)
		{
			return;
		}

		Application.targetFrameRate = SZ3QualitySettings.framerate;
		Shader.globalMaximumLOD = SZ3QualitySettings.shaderLOD;
		
		GRCognito.Initialize();
		SZ3Analytics.Initialize();
		SZ3Dynamo.Initialize();
		InputManager.Initialize(2);
		_TEMP_Progress.Initialize();
		GRAds.Initialize();
		SZ3Friends.Initialize();
		SZ3IAP.Initialize();
		SFXManager.Initialize();
		GoKitLite.init();
		LevelUpdater.Initialize();
		SZ3Achievements.Initialize();
		SZ3Ads.Initialize();
		
		GRCognito.onRefreshCredsFailed += LoadMenu;
		
		_TEMP_Progress.progress.onSyncSuccess += OnSyncSuccess;
		_TEMP_Progress.progress.onSyncFailure += LoadMenu;
	}
	
	void Start()
	{
		UIPersistentElements.instance.SetTopBarVisible(false);

		DyingLightReskin.GetCode();

		StartCoroutine(DoLoadLevel("menu"));
	}
	
	void OnDestroy()
	{
		GRFacebook.onInitialized -= OnFacebookInitialized;
		GRCognito.onRefreshCredsFailed -= LoadMenu;
		_TEMP_Progress.progress.onSyncSuccess -= OnSyncSuccess;
		_TEMP_Progress.progress.onSyncFailure -= LoadMenu;
	}
	
	protected void OnFacebookInitialized()
	{
		LoadMenu();
	}
	
	protected void OnSyncSuccess(bool levelChanged)
	{
		LoadMenu();
	}
	
	protected void LoadMenu()
	{
		// The notice shows at most once because the flag is cleared right away. DoLoadMenu is
		// handed to the popup instead of being called here.
		if (DyingLightReskin.shouldShowNotification)
		{
			dyingLightPopup.Show(null, DoLoadMenu, 0f);
			DyingLightReskin.shouldShowNotification = false;
		}
		else
		{
			DoLoadMenu();
		}
	}
	
	protected void DoLoadMenu()
	{
		StartCoroutine(DoLoadLevel("menu"));
	}
	
	protected IEnumerator DoLoadLevel(string level)
	{
		// Waits 15 frames before checking achievement initialization.
		for (int i = 0; i < 15; i++)
		{
			yield return null;
		}
		
		// Caps the wait at five seconds of game time, so the level still loads if achievements
		// never finish initializing.
		float loadTime = Time.time + 5;
		while (SZ3Achievements.finishedInitialization == false && Time.time < loadTime)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.3f);

		Application.LoadLevel(level);
	}
}
