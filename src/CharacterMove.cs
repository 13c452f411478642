/*
 * Builds the timing and positions of one move from a moveset's intro segments, looping segment and
 * exit segments, then plays it back frame by frame. The constructor calls SampleMove for
 * horizontal or climbing moves, or SampleFall for negative distances, and these fill the cached
 * per-phase lengths and displacements. Update, TimeToDistance and the fall helpers read only those
 * cached values, so the constructor must finish before any of them is called. Each Update sets
 * animation weights and returns a position made of a horizontal part plus a vertical fall offset,
 * and EndUpdate then lets every segment finish its frame.
 */
using System;
using UnityEngine;

/*
	CharacterMove describes a specific move made by the character.
	This move is composed of one or more CharacterMoveSegments.
	The move uses animations defined in the CharacterMoveset to fulfill the move.
	Typically a move has an introduction segment, loop segments, and an ending segment.
	If the move is shorter than the combined length of these three segments, the individual segments are cropped.
*/
public class CharacterMove
{
	public float length;		// length of this move (in seconds)
	public float distance;		// horizontal distance the move covers
	public Vector3 startPosition;
	public Vector3 endPosition;
	/// <summary>
	/// Fall time already elapsed when this move begins; CharacterMover passes the previous move's
	/// GetTotalFallLength here.
	/// </summary>
	public float startingFallLength;
	/// <summary>
	/// Total fall time in seconds reached at the end of this move, not a height.
	/// </summary>
	public float fallLength;
	public PlayerPointType pointType;
	
	/// <summary>
	/// Playback-rate multiplier for the loop segment, set in SampleMove.
	/// </summary>
	private float _loopScale = 1;
	private CharacterMoveset _moveset;
	/// <summary>
	/// Per-phase durations in seconds and displacements, after any cropping done in SampleMove or
	/// SampleFall.
	/// </summary>
	private float _introsLength;
	private float _exitsLength;
	private float _loopLength;
	private Vector3 _introsPosition;
	private Vector3 _exitsPosition;
	private Vector3 _loopPosition;

	public CharacterMove(CharacterMoveset m, Vector3 start, Vector3 end, float dist, float startFall, PlayerPointType type)
	{
		_moveset = m;
		distance = dist;
		startPosition = start;
		endPosition = end;
		startingFallLength = startFall;
		pointType = type;
		// A negative distance marks a fall. fallLength must be set before SampleFall runs because
		// SampleFall reads it.
		if (dist < 0)
		{
			// Time to fall from rest. Distance and gravity are both negative, so the ratio is
			// positive: -4.905 / (0.5 * -9.81) = 1, giving 1 second.
			fallLength = Mathf.Sqrt(distance / (0.5f * Physics.gravity.y));
			SampleFall();
		}
		else
		{
			SampleMove();

			// sets using the longest available fall length

			fallLength = 0;
			if (m.exits.Length > 0)
			{
				// Capped by the exits' duration so the fall cannot outlast the exits.
				fallLength = Mathf.Min(m.exits[m.exits.Length - 1].fallLength, _exitsLength);
			}
		}
	}

	public Vector3 Update(Animation anim, float time, float deltaTime, float weight, Action eventCallback)
	{
		Vector3 p = UpdateMovePosition(anim, time, deltaTime, weight, eventCallback);	// horizontal position
		return p + UpdateFallPosition(time);									// vertical position
	}

	/// <summary>
	/// Weights the first frame of whichever phase plays first: the intros if they have duration,
	/// else the loop, else the first exit.
	/// </summary>
	public void SetFirstFrameWeight(Animation anim, float weight)
	{
		if (_introsLength > 0 && _moveset.intros.Length > 0)
		{
			_moveset.intros[0].SetFirstFrameWeight(anim, weight);
		}
		else if (_loopLength > 0)
		{
			_moveset.loop.SetFirstFrameWeight(anim, weight);
		}
		else
		{
			if (_moveset.exits.Length == 0)
				return;

			_moveset.exits[0].SetFirstFrameWeight(anim, weight);
		}
	}

	/// <summary>
	/// Weights the final pose, used to blend out while the next move blends in.
	/// </summary>
	public void SetLastFrameWeight(Animation anim, float weight)
	{
		if (_moveset.exits.Length > 0)
		{
			_moveset.exits[_moveset.exits.Length - 1].SetLastFrameWeight(anim, weight);
		}
		else
		{
			_moveset.loop.SetLastFrameWeight(anim, weight);
		}
	}

	/// <summary>
	/// Runs on every segment of the moveset, not only the active one.
	/// </summary>
	public void EndUpdate(Animation anim)
	{
		for (int i = 0; i < _moveset.intros.Length; i++)
			_moveset.intros[i].FinishUpdateAnimation(anim);
		for (int i = 0; i < _moveset.exits.Length; i++)
			_moveset.exits[i].FinishUpdateAnimation(anim);

		_moveset.loop.FinishUpdateAnimation(anim);
	}

	/// <summary>
	/// Gives the next contiguous move its startingFallLength.
	/// </summary>
	public float GetTotalFallLength()
	{
		if (_moveset.exits.Length == 0)
		{
			return 0;
		}

		return _moveset.exits[_moveset.exits.Length - 1].fallLength;
	}

	/// <summary>
	/// Converts a horizontal distance along the move into move time by walking the intro, loop and
	/// exit phases in order. It returns length if the distance is beyond every phase.
	/// </summary>
	public float TimeToDistance(float distance)
	{
		float t = 0;

		if (distance > _introsPosition.x)
		{
			distance -= _introsPosition.x;
			t += _introsLength;
		}
		else
		{
			for (int i = 0; i < _moveset.intros.Length; i++)
			{
				if (distance < _moveset.intros[i].distance)
				{
					return t + _moveset.intros[i].GetTimeToDistance(distance);
				}

				distance -= _moveset.intros[i].distance;
				t += _moveset.intros[i].length;
			}
		}

		if (distance > _loopPosition.x)
		{
			distance -= _loopPosition.x;
			t += _loopLength;
		}
		else
		{
			// Whole loop cycles plus the time into the partial cycle. With the END anchor, the
			// partial cycle is measured back from the cycle's end.
			float loopCount = distance / _moveset.loop.distance;
			float floor = Mathf.Floor(loopCount);

			if(_moveset.loopAnchor == CharacterMovesetLoopAnchor.START)
			{
				return t + floor * _moveset.loop.length + _moveset.loop.GetTimeToDistance((loopCount - floor) * _moveset.loop.distance);
			}
			else
			{
				return t + floor * _moveset.loop.length + (_moveset.loop.length - _moveset.loop.GetTimeToDistance(_moveset.loop.distance - (loopCount - floor) * _moveset.loop.distance));
			}
		}

		// Exits are walked from the last one backward.
		for (int i = _moveset.exits.Length - 1; i >= 0; i--)
		{
			if (_moveset.exits[i].distance > distance)
			{
				return t + (_moveset.exits[i].length - _moveset.exits[i].GetTimeToDistance(_moveset.exits[i].distance - distance));
			}
			
			distance -= _moveset.exits[i].distance;
			t += _moveset.exits[i].length;
		}

		return length;
	}

	/// <summary>
	/// Splits the move's distance between intros, exits and the loop, then derives each phase's
	/// duration.
	/// </summary>
	protected void SampleMove()
	{
		CharacterMoveset m = _moveset;
		float distIntros = 0;
		float distExits = 0;
		float distLoop = 0;

		_introsLength = 0;
		_introsPosition = Vector3.zero;

		for (int i = 0; i < m.intros.Length; i++)
		{
			_introsLength += m.intros[i].length;

			float distInSegment = m.intros[i].distance;
			distIntros += distInSegment;
			_introsPosition += m.intros[i].PositionAtDistance(distInSegment);
		}

		_exitsLength = 0;
		_exitsPosition = Vector3.zero;

		for (int i = 0; i < m.exits.Length; i++)
		{
			_exitsLength += m.exits[i].length;

			float distInSegment = m.exits[i].distance;
			distExits += distInSegment;
			_exitsPosition += m.exits[i].PositionAtDistance(distInSegment);
		}

		float testDistance = distIntros + distExits;
		// If intros and exits together cover more than the move, each is cut in proportion to its
		// share. For intros 2, exits 3 and distance 4: dif = 1, intros become 1.6 and exits become
		// 2.4.
		if (testDistance > distance)
		{
			// handle edge case where intros and/or exits are longer than the loop
			float dif = testDistance - distance;
			distIntros -= distIntros / testDistance * dif;
			distExits -= distExits / testDistance * dif;

			float rdist = distIntros;
			float rdist2 = distExits;

			_introsLength = 0;
			_introsPosition = Vector3.zero;
			for (int i = 0; i < m.intros.Length; i++)
			{
				float r = m.intros[i].distance;
				if (r > rdist)
				{
					_introsLength += m.intros[i].GetTimeToDistance(rdist);
					_introsPosition += m.intros[i].PositionAtDistance(rdist);
					break;
				}
				_introsLength += m.intros[i].length;
				_introsPosition += m.intros[i].endPosition;
				rdist -= r;
			}

			_exitsLength = 0;
			_exitsPosition = Vector3.zero;
			// Exits are cropped from the front, so the last exit keeps its ending and the earliest
			// one used starts part-way through.
			for (int i = m.exits.Length - 1; i >= 0; i--)
			{
				float r = m.exits[i].distance;
				if (r > rdist2)
				{
					_exitsLength += m.exits[i].length - m.exits[i].GetTimeToDistance(m.exits[i].distance - rdist2);
					_exitsPosition += m.exits[i].endPosition - m.exits[i].PositionAtDistance(m.exits[i].distance - rdist2);
					break;
				}
				_exitsLength += m.exits[i].length;
				_exitsPosition += m.exits[i].endPosition;
				rdist2 -= r;
			}

			// After cropping, nothing is left for the loop, so distLoop becomes 0.
			testDistance = distance;
		}

		distLoop = distance - testDistance;

		// loop length equals the number of whole loops multiplied by loop length, plus time required to traverse the final partial loop
		_loopPosition = _moveset.loop.PositionAtDistance(distLoop);
		
		// For distLoop 5.6 and loop distance 2: loopCount = 2.8 and floor = 2, so the loop time is
		// two full cycles plus the time to cover 1.6.
		float loopCount = distLoop / m.loop.distance;
		float floor = Mathf.Floor(loopCount);
		
		if(_moveset.loopAnchor == CharacterMovesetLoopAnchor.START)
		{
			_loopLength = floor * m.loop.length + m.loop.GetTimeToDistance((loopCount - floor) * m.loop.distance);
		}
		else
		{
			_loopLength = floor * m.loop.length + (m.loop.length - m.loop.GetTimeToDistance(m.loop.distance - (loopCount - floor) * m.loop.distance));
		}

		// movable speed will vary based on the loop length
		// so scale up to compensate
		float roundedLoopCount = Mathf.Round(loopCount);
		if(roundedLoopCount > 0)
		{
			// For the same 2.8 cycles, the count rounds to 3. The scale then becomes 3 *
			// loop.length / _loopLength, which plays three whole cycles in the available time. The
			// scale is clamped by the moveset limits, which default to 1 and then disable scaling.
			_loopScale = Mathf.Clamp(roundedLoopCount * m.loop.length / (_loopLength), _moveset.minimumLoopSpeedScale, _moveset.maximumLoopSpeedScale);
		}
		else
		{
			_loopScale = 1;
		}

		// total move length is the sum of each segment length
		length = _introsLength + _exitsLength + _loopLength;
	}

	/// <summary>
	/// Same split as SampleMove, but done on fall time instead of distance. Horizontal offsets are
	/// zeroed because a fall moves only vertically.
	/// </summary>
	protected void SampleFall()
	{
		CharacterMoveset m = _moveset;
		float fallDistance = fallLength - startingFallLength;
		
		float fallLoops = 0;
		_introsLength = 0;
		for (int i = 0; i < m.intros.Length; i++)
		{
			fallLoops += m.intros[i].fallLength;
			_introsLength += m.intros[i].length;
		}
		
		float fallStop = 0;
		_exitsLength = 0;
		for (int i = 0; i < m.exits.Length; i++)
		{
			fallStop += m.exits[i].fallLength;
			_exitsLength += m.exits[i].length;
		}

		float testFallLength = fallLoops + fallStop;
		// For example, with fallLength 1 and starting fall 0.2, fallDistance is 0.8. Intros 0.3
		// plus exits 0.7 gives 1.0, so 0.06 and 0.14 are removed, and the loop gets 0.
		if (testFallLength > fallDistance)
		{
			// handle edge case where intros and/or exits are longer than the loop
			float dif = testFallLength - fallDistance;
			float fallLoopsDif = fallLoops / testFallLength * dif;
			float fallStopDif = fallStop / testFallLength * dif;
			
			_introsLength -= fallLoopsDif;
			_exitsLength -= fallStopDif;
			fallLoops -= fallLoopsDif;
			fallStop -= fallStopDif;
			testFallLength = fallDistance;
		}
		
		// Whatever fall time is left over goes to the loop.
		_loopLength = fallDistance - testFallLength;
		length = _introsLength + _exitsLength + _loopLength;
		
		_introsPosition = Vector3.zero;
		
		_loopPosition = Vector3.zero;

		_exitsPosition = Vector3.zero;
	}

	/// <summary>
	/// Finds the active phase from time and returns the animated position. It sets blend weights
	/// and fires eventCallback when a segment event falls inside this frame's time window.
	/// </summary>
	protected Vector3 UpdateMovePosition(Animation anim, float time, float deltaTime, float weight, Action eventCallback)
	{
		Vector3 p = startPosition;

		// intros portion
		float t = time;
		if (t < _introsLength)
		{
			for (int i = 0; i < _moveset.intros.Length; i++)
			{
				if (_moveset.intros[i].length > t)
				{
					// Fades the intro from 1 to 0 over introsBlendDuration before the intros end,
					// while the loop or the first exit takes the complement.
					float mixWeight = Mathf.Clamp((_introsLength - time) / _moveset.introsBlendDuration, 0f, 1f);
					
					if (_loopLength > 0)
					{
						_moveset.loop.SetFrameWeight(anim, time - _introsLength, (1 - mixWeight) * weight);
					}
					else if (_moveset.exits.Length > 0)
					{
						_moveset.exits[0].SetFirstFrameWeight(anim, (1 - mixWeight) * weight);
					}
					
					p += _moveset.intros[i].UpdateAnimation(anim, t, mixWeight * weight);
					// Depth is taken from the segment itself, not accumulated like x and y.
					p.z = _moveset.intros[i].GetDepth(t);
					
					// check if event callback should be invoked
					if (_moveset.intros[i].CheckEvent(Mathf.Max(t - deltaTime, 0), t))
						eventCallback();
					
					return p;
				}
				
				p += _moveset.intros[i].endPosition; 
				t -= _moveset.intros[i].length; 
			}
		}
		else
		{
			t -= _introsLength;
			p += _introsPosition;
		}

		// loop portion
		if (t < _loopLength)
		{
			float tt;

			if(_moveset.loopAnchor == CharacterMovesetLoopAnchor.START)
			{
				// The animation plays faster by _loopScale, and its displacement is divided by the
				// same factor so the distance covered is unchanged.
				tt = t * _loopScale;
				p += _moveset.loop.UpdateAnimation(anim, tt, weight) / _loopScale;
				p.z = _moveset.loop.GetDepth(tt);
			}
			else
			{
				// With the END anchor, the phase is counted back from the loop's end so that the
				// final cycle finishes exactly at _loopLength. loopTotalWhole is the number of
				// cycles still remaining.
				float loopTotalWhole = (_loopLength - t) * _loopScale / _moveset.loop.length;
				float loopFloor = Mathf.Floor(loopTotalWhole);
				tt = (_moveset.loop.length - (loopTotalWhole - loopFloor) * _moveset.loop.length) * _loopScale;

				// The position is _loopPosition minus the whole cycles still to come, minus what
				// remains of the current cycle.
				Vector3 loopPositionRemainder = _loopPosition - _moveset.loop.PositionAtDistance(loopFloor * _moveset.loop.distance);
				loopPositionRemainder -= (_moveset.loop.endPosition - _moveset.loop.UpdateAnimation(anim, tt, weight)) / _loopScale;

				p += loopPositionRemainder;
				p.z = _moveset.loop.GetDepth(tt);
			}

			// check if event callback should be invoked
			if (_moveset.loop.CheckEvent(Mathf.Max(tt - deltaTime * _loopScale, 0f), tt))
				eventCallback();
			
			return p;
		}

		float mixWeight2 = 1;

		// only sample the loop if it has length
		if(_loopLength > 0)
		{
			// The exits fade in over exitsBlendDuration after the loop ends, while the loop fades
			// out.
			mixWeight2 = Mathf.Clamp((t - _loopLength) / _moveset.exitsBlendDuration, 0f, 1f);
			_moveset.loop.SetFrameWeight(anim, t, (1 - mixWeight2) * weight);
		}

		t -= _loopLength;
		
		// exits portion
		p = endPosition;

		// Exits are positioned backward from endPosition, using the time left before the move
		// ends.
		float t2 = _exitsLength - t;
		for (int i = _moveset.exits.Length - 1; i >= 0; i--)
		{
			if (_moveset.exits[i].length > t2)
			{
				float tt = _moveset.exits[i].length - t2;

				// Falls keep the horizontal startPosition; only depth comes from the exit segment.
				if (distance < 0)
				{
					_moveset.exits[i].UpdateAnimation(anim, tt, mixWeight2 * weight);
					p = startPosition;
					p.z = _moveset.exits[i].GetDepth(_moveset.exits[i].length - t2);

					// check if event callback should be invoked
					if (_moveset.exits[i].CheckEvent(Mathf.Max(tt - deltaTime, 0f), tt))
						eventCallback();

					return p;
				}

				Vector3 pp = _moveset.exits[i].UpdateAnimation(anim, tt, mixWeight2 * weight) - _moveset.exits[i].endPosition;
				p += pp;
				p.z = _moveset.exits[i].GetDepth(_moveset.exits[i].length - t2);

				// check if event callback should be invoked
				if (_moveset.exits[i].CheckEvent(Mathf.Max(tt - deltaTime, 0f), tt))
					eventCallback();

				return p;
			}
			
			p -= _moveset.exits[i].endPosition;
			t2 -= _moveset.exits[i].length;
		}

		if (distance < 0)
		{
			return startPosition;
		}

		return endPosition;
	}

	/// <summary>
	/// Vertical offset from standing, computed as 0.5 * g * f². For f = 1 and g = -9.81, this gives
	/// -4.905.
	/// </summary>
	protected Vector3 UpdateFallPosition(float time)
	{
		float f = GetFallLength(time);
		return new Vector3(0, 0.5f * Physics.gravity.y * f * f, 0);
	}

	/// <summary>
	/// Fall time reached at the given move time. The loop adds its fall once, not once per cycle.
	/// </summary>
	protected float GetFallLength(float time)
	{
		float sy = startingFallLength;
		
		float t = Mathf.Min(time, _introsLength);
		float t2 = t;
		for (int i = 0; i < _moveset.intros.Length; i++)
		{
			if (t2 < _moveset.intros[i].length)
			{
				sy += _moveset.intros[i].FallLengthAtTime(t2);
				break;
			}
			
			t2 -= _moveset.intros[i].length;
			sy += _moveset.intros[i].fallLength;
		}

		t2 = time - t;
		if (t2 <= 0)
		{
			return sy;
		}
		
		float t3 = Mathf.Min(t2, _loopLength);
		sy += _moveset.loop.FallLengthAtTime(t3);
		
		t2 -= t3;
		if (t2 <= 0)
		{
			return sy;
		}
		
		// The exits are counted back from fallLength so the value reaches fallLength exactly at
		// the move's end.
		sy = fallLength;
		
		float t4 = length - time;
		for (int i = _moveset.exits.Length - 1; i >= 0; i--)
		{
			if (_moveset.exits[i].length > t4)
			{
				return sy - (_moveset.exits[i].fallLength - _moveset.exits[i].FallLengthAtTime(_moveset.exits[i].length - t4));
			}
			
			sy -= _moveset.exits[i].fallLength;
			t4 -= _moveset.exits[i].length;
		}

		return sy;
	}
}
