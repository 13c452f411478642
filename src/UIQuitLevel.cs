/*
 * Quit-level confirmation popup that pauses the game by setting Time.timeScale to 0 while it is
 * shown. Accept closes through ClosePopup with the stored accept callback, which the override
 * clears before passing it on; Close puts timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuitLevel : UIPopup
{
	protected System.Action _acceptCallback;


	// ============================================
	// METHODS
	// ============================================

	public void Prompt(System.Action onAccept, System.Action onCancel)
	{
		Debug.Log("eldario: UIQuitLevel  Prompt sd2323 ");
		_acceptCallback = onAccept;
		Time.timeScale = 0f;
		Show(null, onCancel);
	}

	public void Accept()
	{
		Debug.Log("eldario: UIQuitLevel  Accept w232 ");
		ClosePopup(_acceptCallback);
	}


	// ============================================
	// OVERRIDES
	// ============================================

	public override void Close()
	{
		Debug.Log("eldario: UIQuitLevel  Close awe223 ");
		// Any path through Close resumes normal time.
		Time.timeScale = 1f;
		base.Close();
	}


	// ============================================
	// PROTECTED METHODS
	// ============================================

	protected override void ClosePopup(System.Action callback)
	{
		_acceptCallback = null;
		base.ClosePopup(callback);
	}
}
