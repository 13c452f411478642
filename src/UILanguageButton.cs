using UnityEngine;
using UnityEngine.EventSystems;

public class UILanguageButton : MonoBehaviour, IPointerClickHandler {
	public string languageCode;

	/// <summary>
	/// Reloads the menu scene so every text picks up the new language.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData) {
		Language.SwitchLanguage(languageCode);
		// Saved now: the reloaded menu's UILanguageSelector restores the saved language in Awake.
		PlayerPrefs.SetInt("selectedLanguage", (int)Language.CurrentLanguage());

		Application.LoadLevel("menu");
	}
}
