/*
 * Plays a named clip as a segment that never moves: distance, end position and PositionAtDistance
 * are all zero, and GetTimeToDistance is zero too. SampleData stores the clip length and the fall
 * window in clip seconds, with no speed factor. Until that happens _length is zero, and the update
 * and fall methods return early. FallLengthAtTime adds up fall time over loops, and CheckEvent
 * fires when the end of the fall is crossed.
 */
using UnityEngine;

public class AnimationSegmentFall : AnimationSegment
{
	public string animationName;
	public int fallStartFrame;
	public int fallEndFrame;
	public float depth;
	
	[SerializeField][HideInInspector]protected float _length;
	[HideInInspector][SerializeField]protected float _fallStartTime;
	[SerializeField][HideInInspector]protected float _fallEndTime;
	
	public override float length
	{
		get { return _length; }
	}

	public override float fallLength
	{
		get
		{
			if(fallStartFrame >= fallEndFrame)
				return 0;
			
			return _fallEndTime - _fallStartTime; 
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
		// The zero-length guard keeps the wrapping below from running without end or dividing by
		// zero before SampleData has found the clip.
		if(_length == 0)
			return Vector3.zero;
		
		AnimationState state = anim[animationName];
		while(time < 0)
			time += _length;
		
		int loop = Mathf.FloorToInt(time / _length);
		float adjustedTime = time - (loop * _length);
		
		state.enabled = true;
		// Unlike the clip segment, time is not scaled by a speed factor here.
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
		// Staying 0.01 below _length keeps the wrap from jumping back to the first frame.
		SetFrameWeight(anim, _length - 0.01f, weight);
	}
	
	public override void SetFrameWeight(Animation anim, float time, float weight)
	{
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
		if(_length == 0)
			return 0;
		
		if(fallStartFrame >= fallEndFrame)
			return 0;
		
		while(time < 0)
			time += _length;
		
		int loop = Mathf.FloorToInt(time / _length);
		float adjustedTime = time - (loop * _length);
		
		// E.g. _length 2, fall from 0.5 to 1.0, time 4.8: 2 * 0.5 + clamp(0.3, 0, 0.5) = 1.3.
		return loop * fallLength + Mathf.Clamp(adjustedTime - _fallStartTime, 0, fallLength);
	}

	public override float GetDepth (float time)
	{
		return depth;
	}
	
	public override bool CheckEvent(float previousTime, float currentTime)
	{
		// Times are used unwrapped, and only a strict crossing of the fall end counts.
		return previousTime < _fallEndTime && currentTime > _fallEndTime;
	}
	
	public override void SampleData(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationClip clip = anim.GetClip(animationName);
		
		if(clip == null)
		{
			Debug.LogWarning("no clip attached: " + animationName);
			return;
		}

		_length = clip.length;
		
		// Frames to seconds at the clip's rate, e.g. frame 12 at 24 fps is 0.5 s.
		_fallStartTime = fallStartFrame / clip.frameRate;
		_fallEndTime = fallEndFrame / clip.frameRate;
	}
}
