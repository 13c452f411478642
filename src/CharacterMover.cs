using System;
using System.Collections;
using UnityEngine;

/*
	CharacterMover is a class that handles the character's movement selection and animation.
	The class assembles a sequence of moves that adhere to a set of rules defined in the CharacterMoveset class.
	Moves can be continuous, which produces motion, or discrete, which produces zero motion - a pause.
	For example, a move from a continuous sequence of points will be a continuous move, while a move between discontiguous points will be discrete.
*/
public class CharacterMover : MonoBehaviour
{
	public Character character;

	// local references

	public Animation anim;
	public Transform leftFoot;
	public Transform rightFoot;
	public Transform punchMixingTransform;

	// movesets

	public CharacterMoveset runStartToLadder;
	public CharacterMoveset runStartToSlide;
	public CharacterMoveset runStartToFall;
	public CharacterMoveset runStartToStop;
	public CharacterMoveset runToLadder;
	public CharacterMoveset runToSlide;
	public CharacterMoveset runToFall;
	public CharacterMoveset runToStop;
	public CharacterMoveset climbLadder;
	public CharacterMoveset poleSlide;
	public CharacterMoveset fall;

	protected Transform _transform;
	protected float _currentMoveTime;

	private void Start()
	{
		_transform = transform;

		anim["Falcon Punch"].AddMixingTransform(punchMixingTransform);

		// start out with the character disabled so that the team can wait for 3..2..1
		anim.enabled = false;

		_TEMP_IL2CPPAnimationFix.AddAnimation(anim);
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
	}

	public PlayerPointType currentPointType { get; protected set; }

	// valid points are marked as pairs of PointType and corresponding location in 3D space

	public float Move(SelectedPlayerPathMovePoint[] movePoints, Action callback, Action eventCallback, bool reverse = false)
	{
		StopAllCoroutines();
		anim.enabled = true;

		// convert point data to a collection of moves
		CharacterMove[] moves = new CharacterMove[movePoints.Length - 1];
		for (int i = 0; i < moves.Length; i++)
		{
			PlayerPointType startPointType = movePoints[i].type;
			PlayerPointType endPointType = movePoints[i + 1].type;
			// The character's feet sit one unit below the path points.
			Vector3 startPosition = movePoints[i].position + new Vector3(0, -1, 0);
			Vector3 endPosition = movePoints[i + 1].position + new Vector3(0, -1, 0);
			Vector3 difference = endPosition - startPosition;

			// discrete moves (eg red points)

			if (startPointType == PlayerPointType.RUN)
			{
				switch (endPointType)
				{
					case PlayerPointType.CLIMB:		moves[i] = runToLadder.GetMove(startPosition, endPosition, difference.x, 0, startPointType); break;
					case PlayerPointType.SLIDE:		moves[i] = runToSlide.GetMove(startPosition, endPosition, difference.x, 0, startPointType); break;
					case PlayerPointType.FALL:		moves[i] = runToFall.GetMove(startPosition, endPosition, difference.x, 0, startPointType); break;
					// A RUN point followed by any other type, such as RUN, leaves that move null,
					// which Update would then dereference.
					case PlayerPointType.STOP:		moves[i] = runToStop.GetMove(startPosition, endPosition, difference.x, 0, startPointType); break;
				}
			}
			else if (startPointType == PlayerPointType.CLIMB)
			{
				moves[i] = climbLadder.GetMove(startPosition, endPosition, difference.y, 0, startPointType);
			}

			// contiguous moves (eg green points)

			else
			{
				float startingFallLength = 0;
				if (i > 0)
				{
					// A slide or fall carries on the fall built up by the move before it, so the
					// vertical speed stays continuous.
					startingFallLength = moves[i - 1].GetTotalFallLength();
				}

				if (startPointType == PlayerPointType.SLIDE)
				{
					moves[i] = poleSlide.GetMove(startPosition, endPosition, difference.y, startingFallLength, startPointType);
				}
				else if (startPointType == PlayerPointType.FALL)
				{
					moves[i] = fall.GetMove(startPosition, endPosition, difference.y, startingFallLength, startPointType);
				}
			}
		}

		float totalMoveDuration = 0;
		for (int i = 0; i < moves.Length; i++)
		{
			totalMoveDuration += moves[i].length;
		}

		// note: movement speed is currently fixed, all moves are performed at the same speed regardless of length
		float speed = 1.5f;	//current movement speed (units per second)
		StartCoroutine(DoMove(moves, totalMoveDuration, speed, movePoints[movePoints.Length - 1].position + new Vector3(0, -1, 0), callback, eventCallback, reverse));
		
		// The result is in real seconds; move time is advanced at speed times deltaTime.
		return (reverse ? _currentMoveTime : totalMoveDuration) / speed;
	}

	protected IEnumerator DoMove(CharacterMove[] moves, float moveTime, float speed, Vector3 targetPosition, Action callback, Action eventCallback, bool reverse)
	{
		// mix blend duration is in seconds
		float mixTime0 = 0.1f;
		float mixTime1 = 0.15f;

		AnimationState punch0 = anim["Falcon Punch"];
		AnimationState punch1 = anim["Uppercut"];
		AnimationState punch = punch1;
		Zombie target = null;
		float hitTime = float.MaxValue;
		float punchTime = float.MaxValue;
		bool stopPunch = false;

		float t = reverse ? _currentMoveTime : 0;

		int pointType = -1;
		// Reverse playback starts from the stored time and counts down to zero.
		while (t <= moveTime && t >= 0)
		{
			// Near-paused time skips the frame so a tiny deltaTime does not advance the move.
			if (Time.timeScale < 0.05f)
			{
				yield return 0;
				continue;
			}

			if (anim == null || punch0 == null || punch1 == null)
			{
				yield break;
			}

			float s = speed;
			if (t < 0.2f)
			{
				// The speed ramps over the first 0.2 seconds of move time.
				s *= Mathf.Lerp(0.8f, 1, t / 0.2f);
			}

			float dt = Time.deltaTime * s;
			t += reverse ? -dt : dt;
			_currentMoveTime = t;

			// fade the sequence in and out on the first and last move segments
			float mixMultiplier = 1f;
			if (t < mixTime0)
			{
				mixMultiplier = t / mixTime0;
			}
			// The fade-out overrides the fade-in when the move is shorter than both blends.
			if (t > moveTime - mixTime1)
			{
				mixMultiplier = (moveTime - t) / mixTime1;
			}

			if (mixMultiplier < 1)
			{
				// fade in and fade out idle animation
				anim["Idle"].enabled = true;
				anim["Idle"].weight = 1 - mixMultiplier;
			}

			float rt = t;
			for (int i = 0; i < moves.Length; i++)
			{
				if (moves[i].length > rt)
				{
					float moveMixMultiplier = 1f;

					if (i > 0)
					{
						// The previous move's last frame is cross-faded out over mixTime0 as the
						// next one starts.
						moveMixMultiplier = Mathf.Clamp(rt / mixTime0, 0, 1);
						moves[i - 1].SetLastFrameWeight(anim, 1 - moveMixMultiplier);
					}

					currentPointType = moves[i].pointType;

					if (pointType != i)
					{
						if (currentPointType == PlayerPointType.RUN)
						{
							stopPunch = false;
						}
						else if (currentPointType == PlayerPointType.SLIDE)
						{
							if (moves[i].length > 1)
								character.playerSounds.PlaySound("player_slide_long");
							else
								character.playerSounds.PlaySound("player_slide_short");
						}

						pointType = i;
					}

					if (target == null)
					{
						if (!stopPunch && reverse == false)
						{
							RaycastHit hitInfo;
							// The ray starts 2 units up and reaches only as far as this move's
							// distance, to the right.
							if (Physics.Raycast(moves[i].startPosition + new Vector3(0f, 2f, 0f), Vector3.right, out hitInfo, moves[i].distance, 4194560))
							{
								target = hitInfo.collider.GetComponent<ZombieCollision>().zombie;
								// The hit lands 2 units before the collider, and hitTime is given
								// in this move's local time.
								hitTime = moves[i].TimeToDistance(hitInfo.distance - 2);

								if (punch == punch1)
								{
									// The two punch clips alternate between successive targets.
									punch = punch0;
								}
								else
								{
									punch = punch1;
								}

								// punchTime marks when the punch clip ends, placed so the hit
								// falls halfway through it.
								punchTime = hitTime + punch.length * 0.5f;
							}
							else
							{
								hitTime = float.MaxValue;
								stopPunch = true;
							}
						}
					}

					float remaining = punchTime - rt;

					if (remaining < punch.length)
					{
						punch.enabled = true;
						punch.time = punch.length - Mathf.Max(remaining, 0);
						punch.weight = 1;
						punch.blendMode = AnimationBlendMode.Blend;
						punch.layer = 1;

						if (remaining < 0)
						{
							punchTime = float.MaxValue;
						}
					}

					// hitTime is local to a move but compared with each move's local time, and
					// float.MaxValue keeps this false when there is no target.
					if (hitTime - rt < 0)
					{
						target.Kill(_transform.position, Vector3.right * 10);
						target = null;
					}

					_transform.position = moves[i].Update(anim, rt, dt, moveMixMultiplier * mixMultiplier, eventCallback);
					break;
				}
				
				rt -= moves[i].length;
			}
			
			// Sample is called before EndUpdate so that the weights set this frame take effect
			// before they are cleared.
			anim.Sample();

			for (int i = 0; i < moves.Length; i++)
			{
				moves[i].EndUpdate(anim);
			}

			if (mixMultiplier < 1)
			{
				anim["Idle"].enabled = false;
			}

			punch.enabled = false;
			
			yield return 0;
		}

		// On finishing, the position snaps to the exact end so any time overshoot leaves no drift.
		_transform.position = reverse ? moves[0].startPosition : targetPosition;
		anim.enabled = false;
		_currentMoveTime = moveTime;

		if (callback != null)
		{
			callback();
		}
	}
}
