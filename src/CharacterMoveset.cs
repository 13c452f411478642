using System;
using UnityEngine;

/// <summary>
/// START plays the partial loop first, and END makes the last loop finish on the clip's final
/// frame.
/// </summary>
public enum CharacterMovesetLoopAnchor
{
	START,
	END
}

[Serializable]
public class CharacterMoveset
{
	public AnimationSegment[] intros;
	public AnimationSegment[] exits;
	public AnimationSegment loop;
	
	// mixing durations are in seconds
	public float introsBlendDuration = 0.1f;
	public float exitsBlendDuration = 0.1f;

	public CharacterMovesetLoopAnchor loopAnchor;
	
	// minimum and maximum scale of the speed of move obtained by more and fewer loops
	public float minimumLoopSpeedScale = 1f;
	public float maximumLoopSpeedScale = 1f;

	/// <summary>
	/// The fallLength passed here becomes the fall already under way at the start of the move, not
	/// the total fall.
	/// </summary>
	public CharacterMove GetMove(Vector3 startPosition, Vector3 endPosition, float distance, float fallLength, PlayerPointType type)
	{
		return new CharacterMove(this, startPosition, endPosition, distance, fallLength, type);
	}
	
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void Sample(Animation anim, Transform leftFoot, Transform rightFoot, float increment)
	{
	}
}
