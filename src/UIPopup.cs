using UnityEngine;
using System;

/// <summary>
/// Base of the popups: shows and hides through its TweenVisible items, takes the back button while
/// shown, and runs its close callback once after it has hidden.
/// </summary>
public class UIPopup : TweenVisible, IBackButtonListener
{
	protected Action _closeCallback;

	public override bool visible
	{
		set
		{
			base.visible = value;
			SetBackButtonListener(value);
		}
	}

	public void Show(Action onShown, Action onClosed)
	{
		Show(onShown, onClosed, 0f);
	}

	public void Show(Action onShown, Action onClosed, float additionalDelay)
	{
		_closeCallback = onClosed;
		Show(onShown, additionalDelay);
	}

	public override void Show(Action callback, float additionalDelay)
	{
		SetBackButtonListener(true);
		base.Show(callback, additionalDelay);
		FinishWithoutTweens();
	}

	public override void Hide(Action callback, float additionalDelay)
	{
		SetBackButtonListener(false);
		base.Hide(callback, additionalDelay);
		FinishWithoutTweens();
	}

	/// <summary>
	/// Closes the popup the way its close button and the back button do.
	/// </summary>
	public virtual void Close()
	{
		ClosePopup(_closeCallback);
	}

	public void OnBackButtonClicked()
	{
		Close();
	}

	/// <summary>
	/// Hides, then runs the callback. The stored close callback is dropped first, so it runs once.
	/// </summary>
	protected virtual void ClosePopup(Action callback)
	{
		_closeCallback = null;
		Hide(callback, 0f);
	}

	protected void SetBackButtonListener(bool listening)
	{
		BackButtonRegister register = BackButtonRegister.instance;
		if (register == null)
			return;

		if (listening)
			register.RegisterListener(this);
		else
			register.UnRegisterListener(this);
	}

	// With no tween items on the popup nothing would report back, so it finishes at once.
	protected void FinishWithoutTweens()
	{
		if (_tweens.Length > 0)
			return;

		if (_visible == false && alwaysActive == false)
			gameObject.SetActive(false);

		if (_callback != null)
			OnTweenFinished();
	}
}
