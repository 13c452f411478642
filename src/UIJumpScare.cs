/*
 * A Halloween-only jump scare tied to holding fire. On each new hold, HoldingFire decides once
 * whether to arm a scare, and only when spooky mode is on. While a scare is armed, every
 * HoldingFire call steps a flicker object through random on and off spans. ReleaseFire then
 * freezes game time and plays the scare coroutine. Spooky mode and the one-time prompt flag are
 * stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIJumpScare : MonoBehaviour {
	public string imagePath;
	public GameObject flickerObject;
	public GameObject happyHalloweenObject;
	public Image scareImage;
	public AudioSource scream;
	public AudioSource partyHorn;

	public const string showSpookyModePromptKey = "showSpookyModePrompt";
	public const string spookyModeKey = "spookyMode";

	public static bool showSpookyModePrompt {
		get {
			// The key defaults to 1, so the prompt counts as pending until OnShowSpookyModePrompt
			// writes 0.
			return Holidays.isHalloween && PlayerPrefs.GetInt(showSpookyModePromptKey, 1) == 1;
		}
	}
	public static bool hasShownSpookyModePrompt {
		get {
			return PlayerPrefs.GetInt(showSpookyModePromptKey, 1) == 0;
		}
	}

	public static bool spookyMode {
		get {
			// Outside Halloween this reads false whatever value is stored.
			return Holidays.isHalloween ? (PlayerPrefs.GetInt(spookyModeKey, 0) == 1) : false;
		}
		set {
			PlayerPrefs.SetInt(spookyModeKey, value ? 1 : 0);
		}
	}

	public static void OnShowSpookyModePrompt () {
		PlayerPrefs.SetInt(showSpookyModePromptKey, 0);
	}

	public bool preparingScare { get; protected set; }

	protected bool _holdingFire = false;
	protected int _holdFrames;

	void Awake () {
		if (!Holidays.isHalloween) {
			Destroy(gameObject);
			return;
		}

		flickerObject.SetActive(false);
		scareImage.gameObject.SetActive(false);
		happyHalloweenObject.SetActive(false);
		
		scareImage.sprite = Resources.Load<Sprite>(imagePath);
	}

	public void HoldingFire (int shotsRemaining) {
		if (!_holdingFire) {
			_holdingFire = true;

			// Integer Random.Range excludes the upper bound, so with shotsRemaining 4 the chance
			// is 1 in 4, and with 1 a scare is certain.
			preparingScare = spookyMode && Random.Range(0, shotsRemaining) == 0;

			_holdFrames = 0;
		}

		if (!preparingScare) {
			return;
		}

		if (_holdFrames > 0) {
			_holdFrames--;
		}
		else {
			if (flickerObject.activeSelf) {
				// After a toggle to off, the flicker stays off for 20 to 59 further calls; after a
				// toggle to on, it stays on for only 1 to 4.
				_holdFrames = Random.Range(20, 60);
			}
			else {
				_holdFrames = Random.Range(1, 5);
			}
			flickerObject.SetActive(!flickerObject.activeSelf);
		}
	}

	public void ReleaseFire () {
		_holdingFire = false;

		if (!preparingScare) {
			return;
		}

		preparingScare = false;

		// Spooky mode is turned off once a scare fires, so it cannot fire again until the mode is
		// re-enabled.
		spookyMode = false;

		Time.timeScale = 0.0f;

		StartCoroutine(DoScare());
	}

	protected IEnumerator DoScare () {
		flickerObject.SetActive(true);
		scareImage.gameObject.SetActive(true);

		scream.Play();

		Transform scareTransform = scareImage.transform;
		Vector3 position = scareTransform.position;

		// timeScale is 0 here, so every wait uses realtimeSinceStartup with yield null instead of
		// scaled waits; timeScale returns to 1 only at the end.
		float endTime = Time.realtimeSinceStartup + 0.75f;

		while (Time.realtimeSinceStartup < endTime) {
			// Each frame the image is offset by -10 to 9 units on each axis from where it started.
			scareTransform.position = position + new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0);
			
			yield return null;
		}

		scareImage.gameObject.SetActive(false);

		endTime = Time.realtimeSinceStartup + 0.75f;

		while (Time.realtimeSinceStartup < endTime) {
			yield return null;
		}

		happyHalloweenObject.SetActive(true);
		partyHorn.Play();

		endTime = Time.realtimeSinceStartup + 4.0f;

		while (Time.realtimeSinceStartup < endTime) {
			yield return null;
		}

		flickerObject.SetActive(false);
		happyHalloweenObject.SetActive(false);

		Time.timeScale = 1.0f;
	}
}
