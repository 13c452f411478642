/*
 * ScriptableObject asset holding material tween settings that components can reference.
 */
using UnityEngine;

public class TweenVisibleMaterialFile : ScriptableObject
{
	public TweenVisibleMaterialSettings settings;
}
