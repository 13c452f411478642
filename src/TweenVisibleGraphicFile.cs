/*
 * Keeps TweenVisibleGraphicSettings in an asset that several components can reference.
 */
using UnityEngine;

public class TweenVisibleGraphicFile : ScriptableObject
{
    public TweenVisibleGraphicSettings settings;
}
