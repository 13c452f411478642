/*
 * Plays the Shown, Hidden or Default state on the object's Animator and stores optional callbacks
 * for when showing or hiding completes. The Show and Hide calls only store callbacks and start a
 * state. OnShown and OnHidden run the stored callback once and then clear it.
 */
using UnityEngine;
using System;

public class UIAnimateVisible : MonoBehaviour
{
	public const string defaultAnim = "Default";
	public const string showAnim = "Shown";
	public const string hideAnim = "Hidden";
	
	protected Animator _animator;
	protected Action _onShown;
	protected Action _onHidden;
	
	protected virtual void Awake()
	{
		_animator = GetComponent<Animator>();
	}
	
	public virtual void Show()
	{
		Debug.Log("eldario: UIAnimateVisible Show sdf232");
		// Each Show overload replaces both callbacks, so a hide callback stored by an earlier call
		// is dropped.
		_onShown = null;
		_onHidden = null;
		DoShow();
	}
	
	public virtual void Show( Action showCallback )
	{
		
		Debug.Log("eldario: UIAnimateVisible Show action sdf232");
		_onShown = showCallback;
		_onHidden = null;
		DoShow();
	}
	
	public virtual void Show( Action showCallback, Action hideCallback )
	{
		_onShown = showCallback;
		_onHidden = hideCallback;
		DoShow();
	}
	
	/// <summary>
	/// Hide without a callback keeps any hide callback stored by Show with two callbacks.
	/// </summary>
	public virtual void Hide()
	{
		DoHide();
	}
	
	public virtual void Hide( Action hideCallback )
	{
		_onHidden = hideCallback;
		DoHide();
	}
	
	public virtual void Reset()
	{
		_animator.Play( defaultAnim );
	}
	
	protected virtual void DoShow()
	{
		Debug.Log("eldario: UIAnimateVisible DoShow action asdf3");
		_animator.Play( showAnim );
	}
	
	protected virtual void DoHide()
	{
		_animator.Play( hideAnim );
	}
	
	protected virtual void OnShown()
	{
		// The field is cleared before the callback runs, so a callback that calls Show or Hide can
		// store a new callback without it being wiped.
		Action cb = _onShown;
		_onShown = null;
		if ( cb != null )
			cb();
	}
	
	protected virtual void OnHidden()
	{
		Action cb = _onHidden;
		_onHidden = null;
		if ( cb != null )
			cb();
	}
}
