/*
 * Moves this transform between a resting local pose captured in Awake and a "hidden" pose, and
 * turns the GameObject on and off to match. Hidden position and rotation are added to the resting
 * values, while hidden scale multiplies them per axis. Show and Hide set the target pose and call
 * Animate, which records the start pose and runs a GoKitLite custom action. That action calls
 * DoAnim each tick and FinishAnim once at the end. The snap methods stop any running tween and
 * jump straight to a pose. Start puts an object that begins hidden into the hidden pose.
 */
using UnityEngine;
using System;
using System.Collections;

public class AnimateShownHidden : MonoBehaviour {
	public float showDelay;
	public float hideDelay;
	public bool ignoreTimescale;
	public bool alwaysActive;
	public SerializedGoKitEasing showFunction;
	public SerializedGoKitEasing hideFunction;
	public Vector3 hiddenPosition = Vector3.zero;
	public Vector3 hiddenRotation = Vector3.zero;
	/// <summary>
	/// Multiplied per axis with the resting scale, so the default of one keeps the resting scale
	/// while hidden.
	/// </summary>
	public Vector3 hiddenScale = Vector3.one;
	public float showDuration = 0.2f;
	public float hideDuration = 0.2f;
	public bool defaultHidden = true;
	
	
	public bool shown { get; protected set; }
	protected Transform _transform;
	protected GoKitLite.TweenReference _tweenReference;
	protected Vector3 _defaultPosition;
	protected Vector3 _defaultRotation;
	protected Vector3 _defaultScale;
	protected Vector3 _startPosition;
	protected Vector3 _startRotation;
	protected Vector3 _startScale;
	protected Vector3 _targetPosition;
	protected Vector3 _targetRotation;
	protected Vector3 _targetScale;
	protected Action _callback;
	
	
	/// <summary>
	/// The resting pose recorded here is what Show returns to; SetDefaults can record it again
	/// later.
	/// </summary>
	protected virtual void Awake() {
		_transform = transform;
		_defaultPosition = _transform.localPosition;
		_defaultRotation = _transform.localEulerAngles;
		_defaultScale = _transform.localScale;
		shown = !defaultHidden;
	}
	
	protected virtual IEnumerator Start() {
		OnStart();
		if (!shown) {
			_transform.localPosition = _defaultPosition + hiddenPosition;
			_transform.localEulerAngles = _defaultRotation + hiddenRotation;
			_transform.localScale = Vector3.Scale(_defaultScale, hiddenScale);
			// Deactivation waits one frame, and is skipped if Show has set shown back to true in
			// the meantime.
			yield return 0;
			
			if (!alwaysActive && !shown) {
				gameObject.SetActive(false);
			}
		}
	}
	
	protected virtual void OnStart() { }
	
	public virtual void Show(Action callback) {
		shown = true;
		_targetPosition = _defaultPosition;
		_targetRotation = _defaultRotation;
		_targetScale = _defaultScale;
		
		gameObject.SetActive(true);
		// Replaces any callback still waiting from an earlier Show or Hide, so only the latest one
		// is called.
		_callback = callback;
		Animate(showDuration, showDelay, showFunction.function);
	}
	
	public virtual void Hide(Action callback) {
		shown = false;
		_targetPosition = _defaultPosition + hiddenPosition;
		_targetRotation = _defaultRotation + hiddenRotation;
		_targetScale = Vector3.Scale(_defaultScale, hiddenScale);
		
		_callback = callback;
		Animate(hideDuration, hideDelay, hideFunction.function);
	}
	
	public virtual void SnapShow() {
		_tweenReference.stop(false);
		shown = true;
		_transform.localPosition = _defaultPosition;
		_transform.localEulerAngles = _defaultRotation;
		_transform.localScale = _defaultScale;
		gameObject.SetActive(true);
	}
	
	public virtual void SnapHide() {
		_tweenReference.stop(false);
		shown = false;
		_transform.localPosition = _defaultPosition + hiddenPosition;
		_transform.localEulerAngles = _defaultRotation + hiddenRotation;
		_transform.localScale = Vector3.Scale(_defaultScale, hiddenScale);
		if (!alwaysActive) {
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The extra delay is added to showDelay: showDelay 0.1 with delay 0.5 starts the tween after
	/// 0.6.
	/// </summary>
	public virtual void ShowDelayed(Action callback, float delay) {
		shown = true;
		_targetPosition = _defaultPosition;
		_targetRotation = _defaultRotation;
		_targetScale = _defaultScale;
		
		gameObject.SetActive(true);
		_callback = callback;
		Animate(showDuration, showDelay + delay, showFunction.function);
	}
	
	public virtual void HideDelayed(Action callback, float delay) {
		shown = false;
		_targetPosition = _defaultPosition + hiddenPosition;
		_targetRotation = _defaultRotation + hiddenRotation;
		_targetScale = Vector3.Scale(_defaultScale, hiddenScale);
		
		_callback = callback;
		Animate(hideDuration, hideDelay + delay, hideFunction.function);
	}
	
	public virtual void SetDefaults() {
		// Refuses to run while a tween is active, so a pose caught partway through an animation
		// never becomes the resting pose.
		if (_tweenReference.active) {
			Debug.LogWarning("Can't set anim defaults while animating");
			return;
		}
		
		_defaultPosition = _transform.localPosition;
		_defaultRotation = _transform.localEulerAngles;
		_defaultScale = _transform.localScale;
	}
	
	protected virtual void Animate(float duration, float delay, Func<float, float, float> easing) {
		_tweenReference.stop(false);
		_startPosition = _transform.localPosition;
		// When showing, rotation always starts from the hidden rotation, not from the current
		// angles, while position and scale start from where they are now. With hiddenRotation
		// (0,0,90) and a resting rotation of zero, a show turns from 90 back to 0.
		if (shown) {
			_startRotation = _defaultRotation + hiddenRotation;
		} else {
			_startRotation = _transform.localEulerAngles;
		}
		_startScale = _transform.localScale;
		
		// The reference is stored so that the next Animate call or snap can stop this tween first.
		_tweenReference = GoKitLite.instance.customAction(_transform, duration, DoAnim, delay, easing, ignoreTimescale)
			.setCompletionHandler(FinishAnim).getReference();
	}
	
	/// <summary>
	/// The progress value t from the tween blends each start value toward its target.
	/// </summary>
	protected virtual void DoAnim(Transform tran, float t) {
		_transform.localPosition = VectorUtils.Lerp(_startPosition, _targetPosition, t);
		_transform.localEulerAngles = VectorUtils.Lerp(_startRotation, _targetRotation, t);
		_transform.localScale = VectorUtils.Lerp(_startScale, _targetScale, t);
	}
	
	protected virtual void FinishAnim(Transform t) {
		if (!shown && !alwaysActive) {
			gameObject.SetActive(false);
		}
		// The callback is copied and the field cleared before the call, so a callback that starts
		// another Show or Hide keeps its newly stored callback.
		Action cb = _callback;
		_callback = null;
		if (cb != null) {
			cb();
		}
	}
}
