/*
 * Tweens one shader property, either a color or a float, across a list of renderers by swapping
 * materials. DoInitialize builds per-renderer shown, hidden and transition materials. DoShow and
 * DoHide choose start and end values, put the transition material on each renderer, and start a
 * tween whose step callback writes the lerped value. FinishShow or FinishHide then swaps in the
 * final material and fires the caller's callback, while DoSnap skips the tween. DoInitialize must
 * run first, because every other method indexes the arrays it allocates.
 */
using UnityEngine;
using static GoKitLite;

public abstract class TweenVisibleMaterialBase : TweenVisibleItemBase
{
	/// <summary>
	/// Every array built in DoInitialize is sized to this count and matched by index, so the list
	/// must not grow after initialization.
	/// </summary>
	public Renderer[] renderers;

	protected Transform _transform;

	/// <summary>
	/// Copied once in DoInitialize, so later edits to settings.valueName are not picked up.
	/// </summary>
	protected string _valueName;

	protected Material[] _shownMaterials;
	protected Material[] _hiddenMaterials;
	protected Material[] _transitionMaterials;

	protected TweenReference _tweenReference;
	/// <summary>
	/// Holds the caller's completion callback until FinishShow or FinishHide runs.
	/// </summary>
	protected System.Action _callback;

	protected Color[] _startColors;
	protected Color[] _endColors;

	protected float[] _startFloats;
	protected float[] _endFloats;

	protected void DoInitialize(TweenVisibleMaterialSettings settings)
	{
		_transform = transform;

		_valueName = settings.valueName;

		_startColors = new Color[renderers.Length];
		_endColors = new Color[renderers.Length];

		_startFloats = new float[renderers.Length];
		_endFloats = new float[renderers.Length];

		_shownMaterials = new Material[renderers.Length];
		_hiddenMaterials = new Material[renderers.Length];
		_transitionMaterials = new Material[renderers.Length];

		// Each override asset is cloned once and that single clone is shared by all renderers, so
		// property writes land on the clone and not on the asset.
		Material shownMaterial = settings.shownOverrideMaterial != null ? Material.Instantiate(settings.shownOverrideMaterial) : null;
		Material hiddenMaterial = settings.hiddenOverrideMaterial != null ? Material.Instantiate(settings.hiddenOverrideMaterial) : null;
		Material transitionMaterial = settings.transitionOverrideMaterial != null ? Material.Instantiate(settings.transitionOverrideMaterial) : null;

		// Per-renderer clones are made only when at least one override is missing. For example,
		// with only shownOverrideMaterial set, each renderer gets one clone of its own material,
		// used for both the hidden and the transition slots.
		bool createMaterials = shownMaterial == null || hiddenMaterial == null || transitionMaterial == null;

		for(int i = 0; i < renderers.Length; i++)
		{
			Material defaultMaterial = createMaterials ? Material.Instantiate(renderers[i].sharedMaterial) : null;

			_shownMaterials[i] = shownMaterial == null ? defaultMaterial : shownMaterial;
			_hiddenMaterials[i] = hiddenMaterial == null ? defaultMaterial : hiddenMaterial;
			_transitionMaterials[i] = transitionMaterial == null ? defaultMaterial : transitionMaterial;
		}
	}

	protected void DoShow(TweenVisibleMaterialSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		// This is read before stopping. If a tween was running, the renderers hold a
		// mid-transition value, which becomes the new start, so reversing halfway continues from
		// there instead of jumping to the hidden value.
		bool curTweenActive = _tweenReference.active;

		_tweenReference.stop(false);
		_callback = callback;

		System.Action<Transform, float> action;

		if(settings.type == MaterialTweenType.COLOR)
		{
			for(int i = 0; i < renderers.Length; i++)
			{
				_startColors[i] = curTweenActive ? renderers[i].sharedMaterial.GetColor(_valueName) : settings.hiddenColor;
				_endColors[i] = settings.shownColor;
			}

			action = DoColorTransition;
		}
		else
		{
			for(int i = 0; i < renderers.Length; i++)
			{
				_startFloats[i] = curTweenActive ? renderers[i].sharedMaterial.GetFloat(_valueName) : settings.hiddenFloat;
				_endFloats[i] = settings.shownFloat;
			}

			action = DoFloatTransition;
		}

		// Assigning the transition material and writing the start value before the tween begins
		// holds the renderers at the start value until the first step runs.
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterial = _transitionMaterials[i];

			if(settings.type == MaterialTweenType.COLOR)
				renderers[i].sharedMaterial.SetColor(_valueName, _startColors[i]);
			else
				renderers[i].sharedMaterial.SetFloat(_valueName, _startFloats[i]);
		}

		// FinishShow is handed to the tween in place of the caller's callback, so the material
		// swap happens before that callback fires.
		_tweenReference = settings.Show(_transform, action, FinishShow, additionalDelay, ignoreTimescale);
	}

	protected void DoHide(TweenVisibleMaterialSettings settings, System.Action callback, float additionalDelay, bool ignoreTimescale)
	{
		// Mirrors DoShow with the roles reversed: an idle start uses the shown value and the end
		// is the hidden value.
		bool curTweenActive = _tweenReference.active;

		_tweenReference.stop(false);
		_callback = callback;

		System.Action<Transform, float> action;

		if(settings.type == MaterialTweenType.COLOR)
		{
			for(int i = 0; i < renderers.Length; i++)
			{
				_startColors[i] = curTweenActive ? renderers[i].sharedMaterial.GetColor(_valueName) : settings.shownColor;
				_endColors[i] = settings.hiddenColor;
			}

			action = DoColorTransition;
		}
		else
		{
			for(int i = 0; i < renderers.Length; i++)
			{
				_startFloats[i] = curTweenActive ? renderers[i].sharedMaterial.GetFloat(_valueName) : settings.shownFloat;
				_endFloats[i] = settings.hiddenFloat;
			}

			action = DoFloatTransition;
		}

		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterial = _transitionMaterials[i];

			if(settings.type == MaterialTweenType.COLOR)
				renderers[i].sharedMaterial.SetColor(_valueName, _startColors[i]);
			else
				renderers[i].sharedMaterial.SetFloat(_valueName, _startFloats[i]);
		}

		_tweenReference = settings.Hide(_transform, action, FinishHide, additionalDelay, ignoreTimescale);
	}

	/// <summary>
	/// Writes the final value straight into the shown or hidden material and assigns it, leaving
	/// the transition material untouched.
	/// </summary>
	protected void DoSnap(TweenVisibleMaterialSettings settings, bool shown)
	{
		_tweenReference.stop(false);
		Material[] matsToUse = shown ? _shownMaterials : _hiddenMaterials;

		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterial = matsToUse[i];

			if(settings.type == MaterialTweenType.COLOR)
				matsToUse[i].SetColor(_valueName, shown ? settings.shownColor : settings.hiddenColor);
			else
				matsToUse[i].SetFloat(_valueName, shown ? settings.shownFloat : settings.hiddenFloat);
		}
	}

	/// <summary>
	/// Renderers carry the transition material while this runs. For example, t=0.5 between
	/// (0,0,0,1) and (1,1,1,1) writes (0.5,0.5,0.5,1).
	/// </summary>
	protected void DoColorTransition(Transform tran, float t)
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterial.SetColor(_valueName, Color.Lerp(_startColors[i], _endColors[i], t));
		}
	}

	protected void DoFloatTransition(Transform tran, float t)
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterial.SetFloat(_valueName, Mathf.Lerp(_startFloats[i], _endFloats[i], t));
		}
	}

	/// <summary>
	/// Assigns the shown materials as they are; the value the tween wrote stays on the transition
	/// material.
	/// </summary>
	protected void FinishShow()
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterial = _shownMaterials[i];
		}

		// Clearing the field before invoking lets the callback start another Show or Hide, which
		// stores a new callback that a later clear would otherwise wipe.
		System.Action temp = _callback;
		_callback = null;

		if(temp != null)
			temp();
	}

	protected void FinishHide()
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterial = _hiddenMaterials[i];
		}

		System.Action temp = _callback;
		_callback = null;

		if(temp != null)
			temp();
	}
}
