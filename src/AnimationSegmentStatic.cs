/*
 * Plays one clip in place. SampleData stores the clip's length, and the update and weight methods
 * wrap any time into 0.._length before setting the state's time and weight. Distance, fall, event
 * and position queries return zero or false. SampleData must run first, because while the length
 * is zero the update and weight methods return without touching the state.
 */
using UnityEngine;

/// <summary>
/// Looping clip that neither moves, falls nor raises events.
/// </summary>
public class AnimationSegmentStatic : AnimationSegment
{
	public string animationName;
	public float depth;
	
	[SerializeField][HideInInspector]protected float _length;
	
	public override float length
	{
		get { return _length; }
	}
	
	public override float fallLength
	{
		get
		{
			return 0;
		} 
	}
	
	public override float distance
	{
		get { return 0f; }
	}
	
	public override Vector3 endPosition
	{
		get { return Vector3.zero; }
	}
	
	public override Vector3 UpdateAnimation(Animation anim, float time, float weight)
	{
		// A clip never sampled has zero length; returning early avoids dividing by zero.
		if(_length == 0)
			return Vector3.zero;
		
		AnimationState state = anim[animationName];
		while(time < 0)
			time += _length;
		
		// The loop above makes time non-negative, so the floor counts whole loops; with _length 2
		// and time 5, loop is 2 and adjustedTime is 1.
		int loop = Mathf.FloorToInt(time / _length);
		float adjustedTime = time - (loop * _length);
		
		state.enabled = true;
		// State time is in raw clip seconds with no speed scaling, matching the unscaled _length.
		state.time = adjustedTime;
		state.weight = weight;
		return Vector3.zero;
	}
	
	public override void SetFirstFrameWeight(Animation anim, float weight)
	{
		SetFrameWeight(anim, 0, weight);
	}
	
	public override void SetLastFrameWeight(Animation anim, float weight)
	{
		// Stays just short of _length so the wrap does not land back on time 0.
		SetFrameWeight(anim, _length - 0.01f, weight);
	}
	
	public override void SetFrameWeight(Animation anim, float time, float weight)
	{
		// This is the same guard as in UpdateAnimation, because the wrap below divides by _length.
		if(_length == 0)
			return;
		
		AnimationState state = anim[animationName];
		while(time < 0)
			time += _length;
		
		int loop = Mathf.FloorToInt(time / _length);
		float adjustedTime = time - (loop * _length);
		
		state.enabled = true;
		state.time = adjustedTime;
		state.weight = weight;
	}
	
	public override void FinishUpdateAnimation(Animation anim)
	{
		anim[animationName].enabled = false;
	}
	
	public override float GetTimeToDistance(float d)
	{
		return 0f;
	}
	
	public override Vector3 PositionAtDistance(float d)
	{
		return Vector3.zero;
	}

	public override float FallLengthAtTime(float time)
	{
		return 0;
	}
	
	public override float GetDepth (float time)
	{
		// The same depth is returned for any time.
		return depth;
	}
	
	public override bool CheckEvent(float previousTime, float currentTime)
	{
		return false;
	}
	
	public override void SampleData(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationClip clip = anim.GetClip(animationName);
		
		if(clip == null)
		{
			Debug.LogWarning("no clip attached: " + animationName);
			return;
		}
		
		// The length is not divided by any speed, and a missing clip leaves the previous _length
		// unchanged.
		_length = clip.length;
	}
}
