/*
 * Tweens one float property of a renderer's material between the value it had at Awake and
 * hiddenValue. The object is activated on show and deactivated when a hide finishes. Show and Hide
 * set the end value, and Animate reads the current value as the start and runs a GoKitLite custom
 * action. That action writes Mathf.Lerp each tick, and then FinishAnim deactivates a hidden object
 * and calls the stored callback once. The snap methods stop the tween and write the value
 * directly.
 */
using UnityEngine;
using System;
using System.Collections;

public class AnimateShownHiddenFade : MonoBehaviour {
	public float hiddenValue;
	public float showDelay;
	public float hideDelay;
	public bool ignoreTimescale;
	public SerializedGoKitEasing showFunction;
	public SerializedGoKitEasing hideFunction;
	public Renderer materialRenderer;
	public string fadeParameter = "_Fade";
	public float showDuration = 0.2f;
	public float hideDuration = 0.2f;
	public bool defaultHidden = true;
	
	public bool shown { get; protected set; }
	protected GoKitLite.TweenReference _tweenReference;
	protected Material _material;
	protected float _defaultValue;
	protected float _startingValue;
	protected float _endingValue;
	protected Action _callback;

	
	protected void Awake() {
		_material = materialRenderer.material;
		// The value read here, before any hidden value is written, becomes the target for every
		// later Show.
		_defaultValue = _material.GetFloat(fadeParameter);
		shown = !defaultHidden;
		if (defaultHidden) {
			_material.SetFloat(fadeParameter, hiddenValue);
		}
	}
	
	protected IEnumerator Start() {
		yield return 0;
			
		if (defaultHidden) {
			gameObject.SetActive(false);
		}
	}
	
	public virtual void Show(Action callback) {
		shown = true;
		_endingValue = _defaultValue;
		
		gameObject.SetActive(true);
		_callback = callback;
		Animate(showDuration, showDelay, showFunction.function);
	}
	
	public virtual void Hide(Action callback) {
		shown = false;
		_endingValue = hiddenValue;
		
		_callback = callback;
		Animate(hideDuration, hideDelay, hideFunction.function);
	}
	
	public virtual void SnapShow() {
		_tweenReference.stop(false);
		shown = true;
		gameObject.SetActive(true);
		_material.SetFloat(fadeParameter, _defaultValue);
	}
	
	public virtual void SnapHide() {
		_tweenReference.stop(false);
		shown = false;
		gameObject.SetActive(false);
		_material.SetFloat(fadeParameter, hiddenValue);
	}
	
	protected virtual void Animate(float duration, float delay, Func<float, float, float> easing) {
		_tweenReference.stop(false);
		// Starting from the current value lets an interrupted tween continue without a jump.
		_startingValue = _material.GetFloat(fadeParameter); 
		
		_tweenReference = GoKitLite.instance.customAction(transform, duration, DoAnim, delay, easing, ignoreTimescale)
			.setCompletionHandler(FinishAnim).getReference();
	}
	
	protected virtual void DoAnim(Transform tran, float t) {
		// Mathf.Lerp clamps t to 0..1. Starting at 0 with an end value of 1, t = 0.5 writes 0.5.
		_material.SetFloat(fadeParameter, Mathf.Lerp(_startingValue, _endingValue, t));
	}
	
	protected virtual void FinishAnim(Transform t) {
		if (!shown) {
			gameObject.SetActive(false);
		}
		Action cb = _callback;
		_callback = null;
		if (cb != null) {
			cb();
		}
	}
}
