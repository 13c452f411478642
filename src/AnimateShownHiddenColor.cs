/*
 * Tweens one color property of a renderer's material between the value it had at Awake and
 * hiddenValue. It activates the object on show and deactivates it when a hide finishes. Show and
 * Hide set the end color, and Animate reads the current color as the start and runs a GoKitLite
 * custom action. That action applies Color.Lerp each tick, and then FinishAnim deactivates a
 * hidden object and calls the stored callback once. The snap methods stop the tween and set the
 * color directly.
 */
using UnityEngine;
using System;
using System.Collections;

public class AnimateShownHiddenColor : MonoBehaviour {
	public float showDelay;
	public float hideDelay;
	public bool ignoreTimescale;
	public SerializedGoKitEasing showFunction;
	public SerializedGoKitEasing hideFunction;
	public Renderer materialRenderer;
	public string colorParameter = "_Color";
	public Color hiddenValue = Color.black;
	public float showDuration = 0.2f;
	public float hideDuration = 0.2f;
	public bool defaultHidden = true;
	
	public bool shown { get; protected set; }
	protected GoKitLite.TweenReference _tweenReference;
	protected Material _material;
	protected Color _defaultValue;
	protected Color _startingValue;
	protected Color _endingValue;
	protected Action _callback;

	
	protected void Awake() {
		// Renderer.material gives this renderer its own material instance, so color changes here
		// do not reach other renderers that share the material.
		_material = materialRenderer.material;
		_defaultValue = _material.GetColor(colorParameter);
		shown = !defaultHidden;
		if (defaultHidden) {
			_material.SetColor(colorParameter, hiddenValue);
		}
	}
	
	/// <summary>
	/// Whether the object is deactivated after the first frame depends only on defaultHidden, not
	/// on the current shown state.
	/// </summary>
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
		_material.SetColor(colorParameter, _defaultValue);
	}
	
	public virtual void SnapHide() {
		_tweenReference.stop(false);
		shown = false;
		gameObject.SetActive(false);
		_material.SetColor(colorParameter, hiddenValue);
	}
	
	protected virtual void Animate(float duration, float delay, Func<float, float, float> easing) {
		_tweenReference.stop(false);
		// Starting from the current color lets an interrupted tween carry on from where it stopped
		// instead of jumping.
		_startingValue = _material.GetColor(colorParameter); 
		
		_tweenReference = GoKitLite.instance.customAction(transform, duration, DoAnim, delay, easing, ignoreTimescale)
			.setCompletionHandler(FinishAnim).getReference();
	}
	
	protected virtual void DoAnim(Transform tran, float t) {
		// Color.Lerp clamps t to the range 0 to 1, so an easing curve that overshoots cannot push
		// the color past either end.
		_material.SetColor(colorParameter, Color.Lerp(_startingValue, _endingValue, t));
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
