/*
 * Abstract asset base for one segment of animated movement, tagged with a movement type.
 * Subclasses supply its length, fall length, distance and end position. They drive an Animation at
 * a given time and weight and answer queries by time or distance. The base holds no logic of its
 * own.
 */
using UnityEngine;
using System.Diagnostics;

public abstract class AnimationSegment : ScriptableObject
{
    public AnimationMovementType movementType;
    
    public abstract float length { get; }
    public abstract float fallLength { get; }
    public abstract float distance { get; }
    public abstract Vector3 endPosition { get; }

    public abstract Vector3 UpdateAnimation(Animation anim, float time, float weight);
    public abstract void SetFirstFrameWeight(Animation anim, float weight);
    public abstract void SetLastFrameWeight(Animation anim, float weight);
    public abstract void SetFrameWeight(Animation anim, float time, float weight);
    public abstract void FinishUpdateAnimation(Animation anim);
    
    public abstract float GetTimeToDistance(float d);
    public abstract Vector3 PositionAtDistance(float d);
    public abstract float FallLengthAtTime(float time);
    public abstract float GetDepth(float time);
    public abstract bool CheckEvent(float previousTime, float currentTime);

    /// <summary>
    /// Calls to SampleData remain only where UNITY_EDITOR is defined and disappear from other
    /// builds.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public abstract void SampleData (Animation anim, Transform leftFoot, Transform rightFoot, float increment);
}
