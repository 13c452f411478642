/*
 * Fills a number field with the last stored challenge index when the panel is shown. On a valid
 * index into singleLevels it stores that index, sets the level id and loads the game scene through
 * the persistent loader.
 */
using UnityEngine;
using UnityEngine.UI;

public class _TEMP_UITestChallenges : TweenVisible {
	public InputField numberInput;
	
	public override void Show(System.Action callback, float additionalDelay) {
		base.Show(callback, additionalDelay);
		// Shows 0 when nothing has been stored yet.
		numberInput.text = PlayerPrefs.GetInt("TEMP_TESTCHALLENGENUMBER", 0).ToString();
	}
	
	public void PlaySelectedLevel() {
		int chal = 0;
		// Text that is not a number does nothing.
		if (!int.TryParse(numberInput.text, out chal)) {
			return;
		}
		
		// Indexes outside singleLevels are ignored, so nothing is saved or loaded.
		if (chal < 0 || chal >= _TEMP_Progress.levelsDirectory.singleLevels.Length) {
			return;
		}
		
		PlayerPrefs.SetInt("TEMP_TESTCHALLENGENUMBER", chal);
		LevelConfig.levelId = _TEMP_Progress.levelsDirectory.singleLevels[chal].levelId;
		UIPersistentElements.instance.BeginLoadScene(DoLoadLevel);
	}
	
	protected void DoLoadLevel() {
		Application.LoadLevel("game");
	}
}
