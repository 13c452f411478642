/*
 * Toggles game sound, stores the choice in PlayerPrefs and shows it on the button label and in the
 * global audio volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISoundButton : MonoBehaviour {
  public const string soundKey = "sound";

  public Text buttonText;

  private void Start() {
    // A missing key defaults to 1, so sound starts on.
    bool s = PlayerPrefs.GetInt(soundKey, 1) == 1;
    SetSound(s);
  }

  // called from buttonEvent via inspector
  public void Click() {
    // Reads the stored value each time, so the saved setting is the only state.
    bool s = PlayerPrefs.GetInt(soundKey, 1) == 1;
    s = !s;
    PlayerPrefs.SetInt(soundKey, s == false ? 0 : 1);
    SetSound(s);
  }

  protected void SetSound(bool s) {
    buttonText.text = Language.Get("SOUND") + " : " + (s == false ? Language.Get("OFF") : Language.Get("ON"));
    AudioListener.volume = s == false ? 0 : 1;
  }
}
