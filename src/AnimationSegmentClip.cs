/*
 * Plays a single clip as a repeating segment that moves along x for WALK, stays put for FALL and
 * rises along y for any other type. SampleData converts the clip length and fall frames to seconds
 * at data.speed. In editor builds it then samples the clip, through SampleWalk or SampleClimb,
 * into distance and time curves plus event times. The update, fall and event methods wrap any time
 * into one clip length. UpdateAnimation and FallLengthAtTime add a full cycle's distance or fall
 * time for each whole loop, so values keep growing across repeats.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class AnimationSegmentClip : AnimationSegment
{
	public AnimationData data;
	/// <summary>
	/// Frame indices of the fall window; SampleData turns them into seconds, and a start not below
	/// the end means no fall.
	/// </summary>
	public int fallStartFrame;
	public int fallEndFrame;
	
	/// <summary>
	/// Returned unchanged by GetDepth at every time.
	/// </summary>
	public float depth;
	
	[SerializeField][HideInInspector]protected float _length;
	[HideInInspector][SerializeField]protected float _fallStartTime;
	[SerializeField][HideInInspector]protected float _fallEndTime;
	[HideInInspector][SerializeField]protected float _distance;
	[SerializeField]protected AnimationCurve _distanceCurve;
	[SerializeField]protected AnimationCurve _timeCurve;
	[HideInInspector][SerializeField]protected float[] _eventTimes;
	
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
		get { return _distance; }
	}

	public override Vector3 endPosition
	{
		get 
		{ 
			if(movementType == AnimationMovementType.FALL)
				return Vector3.zero;
			else if(movementType == AnimationMovementType.WALK)
				return new Vector3(_distance, 0, 0);
			else
				return new Vector3(0, _distance, 0);
		}
	}

	public override Vector3 UpdateAnimation(Animation anim, float time, float weight)
	{
		AnimationState state = anim[data.clipName];
		while(time < 0)
			time += _length;
		
		// E.g. with _length 1.2 and time 3.0, loop is 2 and adjustedTime 0.6, so the result is 2 *
		// _distance plus the curve value at 0.6.
		int loop = Mathf.FloorToInt(time / _length);
		float adjustedTime = time - (loop * _length);
		
		state.enabled = true;
		// _length is clip seconds divided by speed, so the segment time is multiplied back by
		// speed to get clip time.
		state.time = adjustedTime * data.speed;
		state.weight = weight;
		
		if(movementType == AnimationMovementType.WALK)
			return new Vector3(loop * _distance + _distanceCurve.Evaluate(adjustedTime), 0, 0);
		else
			return new Vector3(0, loop * _distance + _distanceCurve.Evaluate(adjustedTime), 0);
	}
	
	public override void SetFirstFrameWeight(Animation anim, float weight)
	{
		SetFrameWeight(anim, 0, weight);
	}
	
	public override void SetLastFrameWeight(Animation anim, float weight)
	{
		// Staying 0.01 below _length stops the wrap from landing on loop 1, time 0, which would
		// show the first frame instead of the last.
		SetFrameWeight(anim, _length - 0.01f, weight);
	}
	
	public override void SetFrameWeight(Animation anim, float time, float weight)
	{
		// A missing Animation or state leaves everything untouched.
		if(anim == null)
			return;
		
		AnimationState state = anim[data.clipName];
		if(state == null)
			return;
		
		while(time < 0)
			time += _length;
		
		int loop = Mathf.FloorToInt(time / _length);
		float adjustedTime = time - (loop * _length);
		
		state.enabled = true;
		state.time = adjustedTime * data.speed;
		state.weight = weight;
	}
	
	public override void FinishUpdateAnimation(Animation anim)
	{
		anim[data.clipName].enabled = false;
	}
	
	public override float GetTimeToDistance(float d)
	{
		return _timeCurve.Evaluate(Mathf.Clamp(d, 0, _distance));
	}
	
	public override Vector3 PositionAtDistance(float d)
	{
		if(movementType == AnimationMovementType.FALL)
			return Vector3.zero;
		else if(movementType == AnimationMovementType.WALK)
			return new Vector3(d, 0, 0);
		else
			return new Vector3(0, d, 0);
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
		
		// E.g. _length 2, fall from 0.5 to 1.0 (fallLength 0.5), time 4.8: loop 2 and adjustedTime
		// 0.8 give 2 * 0.5 + clamp(0.3, 0, 0.5) = 1.3.
		return loop * fallLength + Mathf.Clamp(adjustedTime - _fallStartTime, 0, fallLength);
	}
	
	public override float GetDepth(float time)
	{
		return depth;
	}
	
	public override bool CheckEvent(float previousTime, float currentTime)
	{
		while(previousTime < 0)
			previousTime += _length;
		
		while(currentTime < 0)
			currentTime += _length;
		
		// Both times are reduced to their offset within one cycle before they are compared with
		// the stored event times.
		previousTime -= Mathf.Floor(previousTime / _length) * _length;
		currentTime -= Mathf.Floor(currentTime / _length) * _length;
		
		for(int i = 0;i < _eventTimes.Length;++i)
		{
			if(_eventTimes[i] > previousTime && _eventTimes[i] < currentTime)
				return true;
		}
		
		return false;
	}
	
	public override void SampleData(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationClip clip = anim.GetClip(data.clipName);
		
		if(clip == null)
		{
			Debug.LogWarning("no clip attached: " + data.clipName);
			return;
		}
		
		// Segment duration in real seconds, e.g. a 2 s clip at speed 2 lasts 1 s.
		_length = clip.length / data.speed;
		// Frame to seconds with speed applied, e.g. frame 30 at 30 fps and speed 2 is 0.5 s.
		_fallStartTime = fallStartFrame / (clip.frameRate * data.speed);
		_fallEndTime = fallEndFrame / (clip.frameRate * data.speed);
		_distanceCurve = new AnimationCurve();
		_timeCurve = new AnimationCurve();
		
		// FALL keeps empty curves, and _distance and _eventTimes keep whatever they held before.
		if(movementType == AnimationMovementType.FALL)
			return;
		
		if(movementType == AnimationMovementType.WALK)
			SampleWalk(anim, leftFoot, rightFoot, increment);
		else
			SampleClimb(anim, leftFoot, rightFoot, increment);
	}
	
	[Conditional("UNITY_EDITOR")]
	protected void SampleWalk(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationState state = anim[data.clipName];
		
		_distanceCurve.AddKey(0, 0);
		_timeCurve.AddKey(0, 0);
		
		state.enabled = true;
		state.weight = 1;
		state.time = 0;
		
		anim.Sample();
		state.enabled = false;
		
		List<float> eventTimes = new List<float>(10);
		
		bool sampling = true;
		
		float totalTime = 0;
		float totalDistance = 0;
		float footDist = 0;
		float footDistance = 0;
		
		float walkStartRightFoot = rightFoot.position.x;
		float walkStartLeftFoot = leftFoot.position.x;
		Transform foot = null;
		while(sampling)
		{
			totalTime += increment;
			if(totalTime >= _length)
			{
				sampling = false;
				totalTime = _length;
			}
			
			state.enabled = true;
			state.time = totalTime * data.speed;
			anim.Sample();
			state.enabled = false;
			
			// Foot curves here are keyed in frames, e.g. 0.5 s at 30 fps and speed 1 reads frame
			// 15.
			float rightValue = data.rightFoot.Evaluate(totalTime * state.clip.frameRate * data.speed);
			float leftValue = data.leftFoot.Evaluate(totalTime * state.clip.frameRate * data.speed);
			
			
			footDist = 0;
			Transform activeFoot = null;
			// The foot with the larger value is active; its drop in x since the last sample is the
			// step distance.
			if(rightValue > leftValue)
			{
				footDist = walkStartRightFoot - rightFoot.position.x;
				activeFoot = rightFoot;
			}
			else if(leftValue != 0)
			{
				footDist = walkStartLeftFoot - leftFoot.position.x;
				activeFoot = leftFoot;
			}
			else
			{
				footDist = footDistance;
				activeFoot = null;
			}
			
			// Any change of active foot, including to or from none, records an event time.
			if(activeFoot != foot)
			{
				eventTimes.Add(totalTime);
				foot = activeFoot;
			}
			
			// ignore the loop effect
			footDist = Mathf.Max(0.01f, footDist);
			
			footDistance = footDist;
			// The 0.01 floor makes totalDistance strictly increase, so the keys of the time curve
			// never repeat.
			totalDistance += footDist;
			_distanceCurve.AddKey(totalTime, totalDistance);
			_timeCurve.AddKey(totalDistance, totalTime);
			
			// Baselines move to the current pose so the next step measures only the change since
			// this sample.
			walkStartRightFoot = rightFoot.position.x;
			walkStartLeftFoot = leftFoot.position.x;
		}
		
		_distance = totalDistance;
		
		_eventTimes = eventTimes.ToArray();
	}
	
	[Conditional("UNITY_EDITOR")]
	protected void SampleClimb(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationState state = anim[data.clipName];
		
		_distanceCurve.AddKey(0, 0);
		_timeCurve.AddKey(0, 0);
		
		state.enabled = true;
		state.weight = 1;
		state.time = 0;
		
		anim.Sample();
		state.enabled = false;
		
		List<float> eventTimes = new List<float>(10);
		
		bool sampling = true;
		
		float totalTime = 0;
		float totalDistance = 0;
		
		float footDist = 0;
		// Height of the active foot at the previous sample; it is compared in whole units when the
		// foot changes.
		float lastHeight = 0;
		// Running count of whole height units gained across foot changes.
		int steps = 0;
		Transform activeFoot = null;
		
		while(sampling)
		{
			totalTime += increment;
			if(totalTime >= _length)
			{
				sampling = false;
				totalTime = _length;
			}
			
			state.enabled = true;
			state.time = totalTime * data.speed;
			anim.Sample();
			state.enabled = false;
			
			float rightValue = data.rightFoot.Evaluate(totalTime * state.clip.frameRate * data.speed);
			float leftValue = data.leftFoot.Evaluate(totalTime * state.clip.frameRate * data.speed);
			
			float climbDist = totalDistance;
			if(rightValue > leftValue)
			{
				if(activeFoot != rightFoot)
				{
					// On a foot change, steps grows by the difference of the rounded heights, e.g.
					// a new foot at 1.1 after a last height of 0.2 adds 1.
					steps += Mathf.RoundToInt(rightFoot.position.y) - Mathf.RoundToInt(lastHeight);
					activeFoot = rightFoot;
					eventTimes.Add(totalTime);
				}
				
				// Climbed distance is the whole steps so far minus the active foot's current
				// height.
				climbDist = steps - rightFoot.position.y;
				lastHeight = rightFoot.position.y;
			}
			else if(leftValue > 0.01f)
			{
				if(activeFoot != leftFoot)
				{
					steps += Mathf.RoundToInt(leftFoot.position.y) - Mathf.RoundToInt(lastHeight);
					activeFoot = leftFoot;
					eventTimes.Add(totalTime);
				}
				
				climbDist = steps - leftFoot.position.y;
				lastHeight = leftFoot.position.y;
			}
			
			// Max keeps the distance from ever going down between samples.
			totalDistance = Mathf.Max(totalDistance, climbDist);
			
			// The final distance is rounded to whole units.
			if(sampling == false)
				totalDistance = Mathf.Round(totalDistance);
			
			_distanceCurve.AddKey(totalTime, totalDistance);
			// A time key is added only once the distance has risen by more than 0.1 since the last
			// key, or on the final sample, so flat stretches don't place keys at a distance that
			// already has one.
			if(totalDistance - footDist > 0.1f || !sampling)
			{
				_timeCurve.AddKey(totalDistance, totalTime);
				footDist = totalDistance;
			}
		}
		
		_distance = totalDistance;
		
		_eventTimes = eventTimes.ToArray();
	}
}
