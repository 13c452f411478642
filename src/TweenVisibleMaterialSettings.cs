using UnityEngine;
using static GoKitLite;

[System.Serializable]
public class TweenVisibleMaterialSettings
{
	/// <summary>
	/// Any value other than COLOR makes the tween drive the float property instead.
	/// </summary>
	public MaterialTweenType type;
	/// <summary>
	/// Shader property name read and written on each renderer's material. It is cached by
	/// Initialize.
	/// </summary>
	public string valueName;

	public Color shownColor;
	public Color hiddenColor;

	public float shownFloat;
	public float hiddenFloat;

	/// <summary>
	/// Optional. If this is null, shown renderers will have the default material assigned.
	/// If it is not null, this overrides the default material and will apply to all renderers.
	/// SHOULD HAVE DIFFERENT VALUES FOR ITS MATERIAL VALUE AND THE OTHER OVERRIDE MATERIALS!
	/// </summary>
	public Material shownOverrideMaterial;

	/// <summary>
	/// Optional. If this is null, hidden renderers will have the default material assigned.
	/// If it is not null, this overrides the default material and will apply to all renderers.
	/// SHOULD HAVE DIFFERENT VALUES FOR ITS MATERIAL VALUE AND THE OTHER OVERRIDE MATERIALS!
	/// </summary>
	public Material hiddenOverrideMaterial;

	/// <summary>
	/// Optional. If this is null, transitioning renderers will have the default material assigned.
	/// If it is not null, this overrides the default material and will apply to all renderers.
	/// SHOULD HAVE DIFFERENT VALUES FOR ITS MATERIAL VALUE AND THE OTHER OVERRIDE MATERIALS!
	/// </summary>
	public Material transitionOverrideMaterial;

	public SerializedGoKitSettings showSettings;
	public SerializedGoKitSettings hideSettings;

	/// <summary>
	/// Timing comes from showSettings. All property writes happen inside action, which is passed in
	/// by the caller.
	/// </summary>
	public TweenReference Show(Transform transform, System.Action<Transform, float> action, System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false)
	{
		return showSettings.CustomAction(transform, action, callback, additionalDelay, ignoreTimescale);
	}

	public TweenReference Hide(Transform transform, System.Action<Transform, float> action, System.Action callback, float additionalDelay = 0, bool ignoreTimescale = false)
	{
		return hideSettings.CustomAction(transform, action, callback, additionalDelay, ignoreTimescale);
	}
}
