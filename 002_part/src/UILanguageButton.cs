using UnityEngine;
using UnityEngine.EventSystems;

public class UILanguageButton : MonoBehaviour, IPointerClickHandler {
	public string languageCode;

	/// <summary>
	/// Reloads the menu scene so every text picks up the new language.
	/// </summary>
	public void OnPointerClick (PointerEventData eventData) {
		Language.SwitchLanguage(languageCode);

		Application.LoadLevel("menu");
	}
}
