/*
 * Scales the button up by pressScale while it is pressed and back to its starting scale on release
 * or click, using a 0.05 s eased tween that can ignore time scale; while disabled, press and click
 * do nothing.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool ignoreTimescale;
    public float pressScale = 1.25f;
    
	protected bool _buttonEnabled;
	protected GoKitLite.TweenReference _tweenReference;
	protected Vector3 _defaultScale;

	public virtual bool buttonEnabled {
		get {
			return _buttonEnabled;
		}
		set {
			_buttonEnabled = value;
		}
	}
	
	protected virtual void Awake()
	{
		_defaultScale = transform.localScale;
		// Set through the property so a subclass override runs its side effects.
		buttonEnabled = true;
	}

	protected virtual void OnPress(PressInfo p)
	{
		if(_buttonEnabled == false) {
			return;
		}
		
		PressScale(p.pressed);
	}

	protected virtual void OnClick()
	{
		if(_buttonEnabled == false) {
			return;
		}
		
		PressScale(false);
	}

	protected virtual void PressScale(bool pressed)
	{
		// Stopping the running tween first keeps a quick press and release from driving two scale
		// tweens at once.
		_tweenReference.stop(false);
		Vector3 desired = pressed ? _defaultScale * pressScale : _defaultScale;
		_tweenReference = GoKitLite.instance.scaleTo(transform, 0.05f, desired, 0, GoKitLiteEasing.Quadratic.EaseOut, false, ignoreTimescale).getReference();
	}
}
