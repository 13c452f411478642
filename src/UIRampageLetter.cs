/*
 * Animates one letter of the rampage banner in and out. Awake records the letter's current
 * rotation and scale and a rect target as its resting pose, then snaps it to startSettings with a
 * random tilt and zero scale and deactivates it. Show tweens back to that pose after a random
 * jitter delay, and on arrival DoShake jiggles the letter, shakes the camera and fires the stored
 * callback. Hide tweens toward endSettings with a fresh random spin, and OnHidden deactivates the
 * letter and fires the callback.
 */
using UnityEngine;
using System.Collections;
using static GoKitLiteEasing;

public class UIRampageLetter : TweenVisibleBase
{
	public GoKitLiteRectSettings startSettings;
	public GoKitLiteRectSettings endSettings;
	public SerializedGoKitSettings enterSettings;
	public SerializedGoKitSettings exitSettings;
	public float delayRange;
	public Vector2 shakeRange;
	public float shakeRotationRange;
	public float shakeDuration;
	public Vector2 cameraShakeRange;
	public float cameraShakeDuration;

	protected RectTransform _transform;
	protected GoKitLiteRectSettings _defaultSettings;
	protected Vector3 _defaultRotation;
	protected Vector3 _defaultScale;
	protected System.Action _callback;


	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	private void Awake()
	{
		_transform = GetComponent<RectTransform>();

		// This is the target Show tweens to, captured before SnapTransform moves the letter to its
		// start pose.
		_defaultSettings = new GoKitLiteRectSettings(startSettings, _transform);
		_defaultRotation = _transform.eulerAngles;
		_defaultScale = _transform.localScale;
		startSettings.SnapTransform(_transform);
		// Random.Range with ints excludes the maximum, so the tilt is a whole number of degrees
		// from -40 to 39.
		_transform.eulerAngles += new Vector3(0f, 0f, Random.Range(-40, 40));
		_transform.localScale = Vector3.zero;

		gameObject.SetActive(false);
	}


	// ============================================
	// OVERRIDES
	// ============================================

	public override void Show()
	{
		Show(null, 0f);
	}

	public override void Show(System.Action callback)
	{
		Show(callback, 0f);
	}

	public override void Show(System.Action callback, float additionalDelay)
	{
		_visible = true;
		_callback = callback;
		gameObject.SetActive(true);
		// Each letter gets its own jitter, so the letters of the banner start out of step.
		float delay = Random.Range(-delayRange, delayRange);
		enterSettings.RectTweenTo(_transform, _defaultSettings, OnShown, additionalDelay + delay);
		// Rotation and scale run as separate tweens with the enter duration and easing, delayed by
		// the extra delay, the jitter and enterSettings.delay.
		GoKitLite.instance.rotationTo(_transform, enterSettings.duration, _defaultRotation, additionalDelay + delay + enterSettings.delay, enterSettings.easing.function);
		GoKitLite.instance.scaleTo(_transform, enterSettings.duration, _defaultScale, additionalDelay + delay + enterSettings.delay, enterSettings.easing.function);
	}

	public override void Hide()
	{
		Hide(null, 0f);
	}

	public override void Hide(System.Action callback)
	{
		Hide(callback, 0f);
	}

	public override void Hide(System.Action callback, float additionalDelay)
	{
		_visible = false;
		_callback = callback;
		float delay = Random.Range(-delayRange, delayRange);
		exitSettings.RectTweenTo(_transform, endSettings, OnHidden, additionalDelay + delay);
		// Only the rotation is tweened on exit; scale stays as it is.
		GoKitLite.instance.rotationTo(_transform, exitSettings.duration, _transform.eulerAngles + new Vector3(0f, 0f, Random.Range(-40, 40)), additionalDelay + delay + exitSettings.delay, exitSettings.easing.function);
	}

	public override void Reset()
	{}


	// ============================================
	// PROTECTED METHODS
	// ============================================

	protected void OnShown()
	{
		StartCoroutine(DoShake());
	}

	protected void OnHidden()
	{
		gameObject.SetActive(false);
		System.Action callback = _callback;
		_callback = null;
		if(callback != null)
			callback();
	}

	protected IEnumerator DoShake()
	{
		CameraShake.Shake(cameraShakeRange, cameraShakeDuration, true);
		Vector3 position = _transform.position;
		Vector3 eulerAngles = _transform.eulerAngles;
		// Uses real time, so the shake length does not change with Time.timeScale.
		float endTime = Time.realtimeSinceStartup + shakeDuration;
		while(Time.realtimeSinceStartup < endTime)
		{
			// The offset is a random point on the segment from -shakeRange to shakeRange, e.g.
			// shakeRange (4,2) and a roll of 0.75 gives (2,1).
			_transform.position = position + Vector3.Lerp(-shakeRange, shakeRange, Random.Range(0f, 1f));
			_transform.eulerAngles = eulerAngles + new Vector3(0f, 0f, Random.Range(-shakeRotationRange, shakeRotationRange));
			yield return 0;
		}
		// Restores the captured pose so the jiggle leaves no drift before the show callback fires.
		_transform.position = position;
		_transform.eulerAngles = eulerAngles;
		System.Action callback = _callback;
		_callback = null;
		if(callback != null)
			callback();
	}
}
