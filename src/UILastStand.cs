/*
 * Plays the last stand title sequence. Awake builds entry targets for the two text rects, snaps
 * them to their start settings and hides them. LastStand runs its callback at once and shows the
 * framing. The last text and description then appear and the stand text tweens in. When the stand
 * tween completes, everything hides after a short delay and both texts tween out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UILastStand : MonoBehaviour {
	public RectTransform lastText;
	public RectTransform standText;
	public GoKitLiteRectSettings lastStartSettings;
	public GoKitLiteRectSettings lastEndSettings;
	public GoKitLiteRectSettings standStartSettings;
	public GoKitLiteRectSettings standEndSettings;
	public SerializedGoKitSettings lastEnterSettings;
	public SerializedGoKitSettings lastExitSettings;
	public SerializedGoKitSettings standEnterSettings;
	public SerializedGoKitSettings standExitSettings;
	public TweenVisibleBase framing;
	public TweenVisible description;

	protected System.Action _callback;

	protected GoKitLiteRectSettings _defaultLastSettings;
	protected GoKitLiteRectSettings _defaultStandSettings;

	void Awake () {
		Debug.Log("yyxx: UILastStand  Awake 3df34 ");
			
		// Built before SnapTransform is applied; these serve as the targets of the entry tweens.
		_defaultLastSettings = new GoKitLiteRectSettings(lastStartSettings, lastText);
		_defaultStandSettings = new GoKitLiteRectSettings(standStartSettings, standText);

		lastStartSettings.SnapTransform(lastText);
		standStartSettings.SnapTransform(standText);

		lastText.gameObject.SetActive(false);
		standText.gameObject.SetActive(false);
	}

	public void LastStand (System.Action callback) {
		Debug.Log("yyxx: UILastStand  LastStand dsf232 ");
			
		// The callback runs before any animation starts, not when the sequence ends.
		callback();

		lastText.gameObject.SetActive(false);
		standText.gameObject.SetActive(false);

		framing.Show();

		OnFramed();
	}

	protected void OnFramed ()
	{
		SFXManager.PlaySound("last_stand");

		lastEnterSettings.RectTweenTo(lastText, _defaultLastSettings);
		description.Show();

		// Called right away, so the stand entry tween starts together with the last entry tween
		// rather than after it.
		OnLastShown();
	}

	protected void OnLastShown ()
	{
		standEnterSettings.RectTweenTo(standText, _defaultStandSettings, OnStandShown);
	}

	protected void OnStandShown () {
		StartCoroutine(DelayedHide());
	}

	protected IEnumerator DelayedHide () {
		yield return new WaitForSeconds(0.1f);

		// Read and cleared first, so the stored callback is passed to one exit tween only.
		System.Action callback = _callback;
		_callback = null;

		description.Hide();
		framing.Hide();

		lastExitSettings.RectTweenTo(lastText, lastEndSettings);
		// Only the stand exit tween carries a completion callback.
		standExitSettings.RectTweenTo(standText, standEndSettings, callback);
	}
}
