/*
 * Extends the text animator so that each Show or SnapShow that takes text also resizes the
 * background mesh to the text's renderer bounds.
 */
using UnityEngine;
using System;

public class AnimateShownHiddenBackground : AnimateShownHiddenText {
	public SlicedMesh background;
	
	public override void Show (string text, Action callback) {
		base.Show (text, callback);
		FitToText();
	}
	
	public override void SnapShow (string text) {
		base.SnapShow (text);
		FitToText();
	}
	
	protected void FitToText() {
		Vector3 scale = _transform.localScale;
		// Measures at unit scale so that the fit ignores any hidden or tweened scale, then puts
		// that scale back.
		_transform.localScale = Vector3.one;
		background.FitToBounds(textMesh.GetComponent<Renderer>().bounds, true);
		_transform.localScale = scale;
	}
}
