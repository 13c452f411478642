/*
 * Plays a timed rampage banner: Rampage stores a callback and shows the animator and background,
 * and DoRampage starts the animation, sound, camera shake and description. DoWait hides the
 * description 0.25 s before duration, turns off the animator 0.2 s later and hides the background,
 * whose completion runs DoFinish to deactivate the object and fire the callback.
 */
using UnityEngine;
using System.Collections;

public class UIRampage : MonoBehaviour
{
	public Animator rampageAnimator;
	public GameObject animatorParent;
	public float duration;
	public TweenVisible description;
	public TweenVisible background;

	protected System.Action _onFinish;

	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	private void Awake()
	{
		animatorParent.SetActive(false);
	}


	// ============================================
	// METHODS
	// ============================================

	public void Rampage(System.Action callback)
	{
		_onFinish = callback;
		animatorParent.SetActive(true);
		gameObject.SetActive(true);
		background.Show();
		DoRampage();
	}

	protected void DoRampage()
	{
		rampageAnimator.Play("UI_Rampage");
		SFXManager.PlaySound("rampage");
		CameraShake.Shake(new Vector2(4f, 4f), 0.5f, true);
		description.Show();
		StartCoroutine(DoWait());
	}

	protected IEnumerator DoWait()
	{
		yield return new WaitForSeconds(duration - 0.25f);
		description.Hide();
		yield return new WaitForSeconds(0.2f);
		animatorParent.SetActive(false);
		background.Hide(DoFinish);
	}

	protected void DoFinish()
	{
		gameObject.SetActive(false);
		System.Action callback = _onFinish;
		// Cleared before invoking, so a callback that starts another rampage keeps its new
		// callback.
		_onFinish = null;
		if(callback != null)
			callback();
	}
}
