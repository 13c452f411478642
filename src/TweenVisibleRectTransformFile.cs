/*
 * ScriptableObject asset holding rect transform tween settings shared by reference.
 */
using UnityEngine;

public class TweenVisibleRectTransformFile : ScriptableObject
{
	public TweenVisibleRectTransformSettings settings;
}
