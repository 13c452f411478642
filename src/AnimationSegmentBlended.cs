/*
 * Crossfades from one looping clip to another over a fixed duration, with both clips kept in
 * phase. SampleData must run first: it sets _length and clears the curves. For movement other than
 * FALL or CLIMB it then calls SampleWalk, which in editor builds plays the blend step by step. As
 * it plays, it reads the foot transforms to build a time-to-distance curve, its inverse, and the
 * times at which the active foot changes. UpdateAnimation, SetFrameWeight and CheckEvent then read
 * those stored values. FinishUpdateAnimation switches both clip states off again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class AnimationSegmentBlended : AnimationSegment
{
	public AnimationData startData;
	public AnimationData endData;
	/// <summary>
	/// Number of end-clip cycles, at the end clip's speed, that make up the whole blend duration;
	/// SampleData uses it to compute _length.
	/// </summary>
	public int blendLoops;
	[HideInInspector][SerializeField]protected float _length;
	[SerializeField][HideInInspector]protected float _distance;
	/// <summary>
	/// Keys map elapsed blend time to forward distance; _timeCurve holds the same samples with the
	/// axes swapped, so distance can be turned back into time.
	/// </summary>
	[SerializeField]protected AnimationCurve _distanceCurve;
	[SerializeField]protected AnimationCurve _timeCurve;
	/// <summary>
	/// Times at which the active foot changed during sampling; CheckEvent tests against them.
	/// </summary>
	[HideInInspector][SerializeField]protected float[] _eventTimes;
	
	public override float length
	{
		get { return _length; }
	}

	public override float fallLength
	{
		get { return 0; }
	}

	public override float distance
	{
		get { return _distance; }
	}

	public override Vector3 endPosition
	{
		get 
		{ 
			if(movementType == AnimationMovementType.FALL ||
			   movementType == AnimationMovementType.CLIMB)
				return Vector3.zero;
			
			return new Vector3(_distance, 0, 0); 
		}
	}

	public override Vector3 UpdateAnimation(Animation anim, float time, float weight)
	{
		SetFrameWeight(anim, time, weight);
			
		// Only x is reported, read from the sampled distance curve at the unwrapped blend time.
		return new Vector3(_distanceCurve.Evaluate(time), 0, 0);
	}

	public override void SetFirstFrameWeight(Animation anim, float weight)
	{
		SetFrameWeight(anim, 0, weight);
	}
	
	public override void SetLastFrameWeight(Animation anim, float weight)
	{
		SetFrameWeight(anim, _length, weight);
	}
	
	public override void SetFrameWeight(Animation anim, float time, float weight)
	{
		AnimationState first = anim[startData.clipName];
		AnimationState second = anim[endData.clipName];
		first.enabled = true;
		second.enabled = true;
		
		// Fraction of the blend elapsed, which drives both the crossfade and the cycle length;
		// with _length 2 and time 0.5 the start clip gets 0.75 * weight and the end clip 0.25 *
		// weight.
		float weightTime = time / _length;
		first.weight = (1f - weightTime) * weight;
		second.weight = weightTime * weight;
		
		// The cycle duration moves from the start clip's speed-adjusted length to the end clip's;
		// with 1.0 s and 0.6 s at weightTime 0.5 one cycle lasts 0.8 s.
		float animTime = Mathf.Lerp(first.length / startData.speed, second.length / endData.speed, weightTime);

		// Keeping only the fractional part gives the phase within the current cycle, e.g. time 1.0
		// over an 0.8 s cycle gives 1.25 and then 0.25; both states get the same phase so their
		// poses line up.
		float normalizedTime = time / animTime;
		normalizedTime = normalizedTime - Mathf.Floor(normalizedTime);
		
		first.normalizedTime = normalizedTime;
		second.normalizedTime = normalizedTime;
	}
	
	public override void FinishUpdateAnimation(Animation anim)
	{
		anim[startData.clipName].enabled = false;
		anim[endData.clipName].enabled = false;
	}
	
	public override float GetTimeToDistance(float d)
	{
		return _timeCurve.Evaluate(Mathf.Clamp(d, 0, _distance));
	}
	
	public override Vector3 PositionAtDistance(float d)
	{
		if(movementType == AnimationMovementType.FALL ||
		   movementType == AnimationMovementType.CLIMB)
			return Vector3.zero;
		
		return new Vector3(d, 0, 0);
	}
	
	public override float FallLengthAtTime(float time)
	{
		return 0;
	}
	
	public override float GetDepth(float time)
	{
		return 0f;
	}
	
	public override bool CheckEvent(float previousTime, float currentTime)
	{
		// Only events strictly between the two times count, so an event exactly at previousTime or
		// currentTime is not reported; times are not wrapped.
		for(int i = 0;i < _eventTimes.Length;++i)
		{
			if(_eventTimes[i] > previousTime && _eventTimes[i] < currentTime)
				return true;
		}
		
		return false;
	}
	
	public override void SampleData(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationClip first = anim.GetClip(startData.clipName);
		AnimationClip second = anim.GetClip(endData.clipName);
		
		if(first == null)
		{
			Debug.LogWarning("no animation attached: " + startData.clipName);
			return;
		}
		
		if(second == null)
		{
			Debug.LogWarning("no animation attached: " + endData.clipName);
			return;
		}
		
		// Duration comes from the end clip alone, e.g. a 0.8 s clip, blendLoops 3 and speed 2 give
		// 1.2 s.
		_length = anim.GetClip(endData.clipName).length * blendLoops / endData.speed;
		// Fresh curves on every sampling, so keys from an earlier run are not mixed in.
		_distanceCurve = new AnimationCurve();
		_timeCurve = new AnimationCurve();
		
		// FALL and CLIMB leave both curves empty, and _distance and _eventTimes keep whatever they
		// held before.
		if(movementType == AnimationMovementType.FALL ||
		   movementType == AnimationMovementType.CLIMB)
			return;
		
		SampleWalk(anim, leftFoot, rightFoot, increment);
	}
	
	/// <summary>
	/// The Conditional attribute drops calls to this method when UNITY_EDITOR is not defined, so
	/// outside the editor SampleData never fills the curves.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	protected void SampleWalk(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
		AnimationState first = anim[startData.clipName];
		AnimationState second = anim[endData.clipName];
		
		_distanceCurve.AddKey(0f, 0f);
		_timeCurve.AddKey(0, 0);
		
		// Posing the start clip at time 0 puts the feet where the first sampled step is measured
		// from.
		first.enabled = true;
		second.enabled = true;
		first.time = 0;
		second.time = 0;
		first.weight = 1f;
		second.weight = 0;
		
		anim.Sample();
		
		first.enabled = false;
		second.enabled = false;
		
		float firstAnimTime = first.length / startData.speed;
		float secondAnimTime = second.length / endData.speed;
		
		// End time of each foot curve; multiplying the 0..1 phase by it maps the phase onto that
		// curve's own time range.
		float firstRightTime = startData.rightFoot.keys[startData.rightFoot.keys.Length - 1].time;
		float firstLeftTime = startData.leftFoot.keys[startData.leftFoot.keys.Length - 1].time;
		float secondRightTime = endData.rightFoot.keys[endData.rightFoot.keys.Length - 1].time;
		float secondLeftTime = endData.leftFoot.keys[endData.leftFoot.keys.Length - 1].time;
		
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
			first.enabled = true;
			second.enabled = true;
			
			totalTime += increment;
				
			// The last step is clamped so the final key lands exactly on _length and the loop
			// ends.
			if(totalTime >= _length)
			{
				sampling = false;
				totalTime = _length;
			}
			
			float wt = totalTime / _length;
			first.weight = 1 - wt;
			second.weight = wt;
			
			float curTime = Mathf.Lerp(firstAnimTime, secondAnimTime, wt);
			
			float normalizedTime = totalTime / curTime;
			normalizedTime = normalizedTime - Mathf.Floor(normalizedTime);
			
			first.normalizedTime = normalizedTime;
			second.normalizedTime = normalizedTime;
			anim.Sample();
			
			first.enabled = false;
			second.enabled = false;
			
			float rightValue1 = startData.rightFoot.Evaluate(normalizedTime * firstRightTime);
			float leftValue1 = startData.leftFoot.Evaluate(normalizedTime * firstLeftTime);
			
			float rightValue2 = endData.rightFoot.Evaluate(normalizedTime * secondRightTime);
			float leftValue2 = endData.leftFoot.Evaluate(normalizedTime * secondLeftTime);
			
			// The foot values are crossfaded with the same weight as the clips.
			float rightValue = Mathf.Lerp(rightValue1, rightValue2, wt);
			float leftValue = Mathf.Lerp(leftValue1, leftValue2, wt);
			
			
			footDist = 0;
			Transform activeFoot = null;
			// The foot with the larger value is treated as active; its distance is its previous x
			// minus its current x, so a drop in x counts as forward travel.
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
				// With no active foot, the previous step's distance is reused.
				footDist = footDistance;
			}
			
			// Any change of active foot, including to or from none, records an event, so the first
			// sample that has an active foot adds one.
			if(activeFoot != foot)
			{
				eventTimes.Add(totalTime);
				foot = activeFoot;
			}
			
			// ignore the loop effect
			footDist = Mathf.Max(0.01f, footDist);
			
			footDistance = footDist;
			// Since each step adds at least 0.01, totalDistance strictly increases, which keeps
			// the keys of the time curve distinct.
			totalDistance += footDist;
			_distanceCurve.AddKey(totalTime, totalDistance);
			_timeCurve.AddKey(totalDistance, totalTime);
			
			// Baselines move to the current pose, so each sample measures only the change since
			// the previous one.
			walkStartRightFoot = rightFoot.position.x;
			walkStartLeftFoot = leftFoot.position.x;
		}
		
		_distance = totalDistance;
		
		_eventTimes = eventTimes.ToArray();
	}
}
