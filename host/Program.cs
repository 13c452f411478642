using System;
using UnityEngine;

/// <summary>
/// Does the engine's part for the boot scene: builds its objects, runs frames, follows
/// Application.LoadLevel and stops once the menu scene is up.
/// </summary>
public static class Program
{
	const float timeLimit = 30f;

	public static int Main()
	{
		string loaded = null;
		PlayerLoop.sceneLoaded += name =>
		{
			loaded = name;
			Debug.Log("[host] scene loaded: " + name);
		};

		BuildBootScene();
		Debug.Log("[host] boot scene built; Application.genuine is " + Application.genuine);

		while (loaded != "menu" && Time.realtimeSinceStartup < timeLimit)
		{
			PlayerLoop.Step();
		}

		Debug.Log("[host] " + Time.frameCount + " frames, " + Time.time.ToString("0.00") + " s of game time");
		PlayerLoop.Quit();
		if (loaded != "menu")
		{
			Debug.LogError("[host] the menu scene was not loaded");
			return 1;
		}
		Debug.Log("[host] in the \"" + Application.loadedLevelName + "\" scene; quit");
		return 0;
	}

	// Each object is filled in while inactive, so Awake sees its fields as a scene load would.
	static void BuildBootScene()
	{
		GameObject ui = new GameObject("UIPersistentElements");
		ui.SetActive(false);
		UIPersistentElements elements = ui.AddComponent<UIPersistentElements>();

		TweenVisible topBar = Child(ui, "TopBar").AddComponent<TweenVisible>();
		topBar.defaultShown = true;
		elements.topBar = topBar;

		UIPopup dyingLightPopup = Child(ui, "DyingLightPopup").AddComponent<UIPopup>();

		GameObject boot = new GameObject("Initializer");
		boot.SetActive(false);
		Initializer initializer = boot.AddComponent<Initializer>();
		initializer.splashScreen = Child(boot, "SplashScreen");
		initializer.dyingLightPopup = dyingLightPopup;

		ui.SetActive(true);
		boot.SetActive(true);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
