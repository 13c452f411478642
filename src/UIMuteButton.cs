/*
 * Toggles one sound source's mute and stores it under prefsKey as 1 or 0, with a missing key
 * counting as on. Start applies the stored value and Click flips it, and each applies the label
 * and the mute.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMuteButton : MonoBehaviour
{
	public Text buttonText;
	public AudioSource sound;
	public string prefsKey;
	public string languageKey;

	protected void Start()
	{
		bool soundOn = (PlayerPrefs.GetInt(prefsKey, 1) == 1);

		SetSound(soundOn);
	}

	public void Click()
	{
		bool soundOn = (PlayerPrefs.GetInt(prefsKey, 1) == 1);
		soundOn = !soundOn; //we want to toggle the sound

		PlayerPrefs.SetInt(prefsKey, soundOn ? 1 : 0);
		SetSound(soundOn);
	}

	protected void SetSound(bool s)
	{
		buttonText.text = Language.Get(languageKey) + " : " + (s ? Language.Get("ON") : Language.Get("OFF"));
		sound.mute = !s;
	}

}
