/*
 * Asset pairing a clip name with left and right foot curves and a speed.
 */
using UnityEngine;

public class AnimationData : ScriptableObject
{
    public string clipName;
    public AnimationCurve leftFoot;
    public AnimationCurve rightFoot;
    public float speed = 1f;
}
