/*
 * Adds a UI Text to the transform animator. The overloads that take text run the base show and
 * then set the text, and SetText changes it without animating.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class AnimateShownHiddenText : AnimateShownHidden {
	public Text textMesh;
	
	public virtual void Show(string text, Action callback) {
		base.Show(callback);
		textMesh.text = text;
	}
	
	public virtual void ShowDelayed(string text, Action callback, float delay) {
		base.ShowDelayed(callback, delay);
		textMesh.text = text;
	}
	
	public virtual void SetText(string text) {
		textMesh.text = text;
	}
	
	public virtual void SnapShow(string text) {
		base.SnapShow();
		textMesh.text = text;
	}
}
