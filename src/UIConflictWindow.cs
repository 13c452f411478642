/*
 * Lets the player choose between remote and local progress: Show fills both panels and stores the
 * callback, and choosing a panel hides the window, then reports true if the local panel was
 * picked.
 */
using UnityEngine;
using System;

public class UIConflictWindow : TweenVisible
{
	public UISZ3ProgressData remoteData;
	public UISZ3ProgressData localData;
	public TweenVisible backgroundDim;
	
	protected Action<bool> _onResolveConflict;
	protected bool _dimBackground;

	public void Show(SZ3ProgressData remote, SZ3ProgressData local, Action<bool> onResolve)
	{
		remoteData.SetData(remote);
		localData.SetData(local);
		
		_onResolveConflict = onResolve;
		
		// Dims only if nothing else already has, and remembers this so it hides just the dim it
		// showed.
		_dimBackground = !backgroundDim.visible;
		if(_dimBackground) {
			backgroundDim.Show();
		}
		
		Show();
	}
	
	public void ChooseProgressData(UISZ3ProgressData data)
	{
		if(!visible) {
			return;
		}
		
		if(_dimBackground) {
			backgroundDim.Hide();
		}
		
		Hide(delegate() {
			// Cleared before invoking so the callback cannot run twice.
			Action <bool>cb = _onResolveConflict;
			_onResolveConflict = null;

			if(cb != null) {
				cb(data == localData);
			}
		});
	}
}
