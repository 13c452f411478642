/*
 * Restores the saved language in Awake, falling back to English, and saves the current language
 * whenever the app pauses or quits.
 */
using UnityEngine;

public class UILanguageSelector : MonoBehaviour {
	void Awake () {
		LanguageCode previousLanguage = (LanguageCode)PlayerPrefs.GetInt("selectedLanguage", (int)LanguageCode.English);

		Language.SwitchLanguage(previousLanguage);
	}

	void OnApplicationPause (bool paused) {
		if (!paused) {
			return;
		}

		PlayerPrefs.SetInt("selectedLanguage", (int)Language.CurrentLanguage());
	}
	
	void OnApplicationQuit () {
		PlayerPrefs.SetInt("selectedLanguage", (int)Language.CurrentLanguage());
	}
}
