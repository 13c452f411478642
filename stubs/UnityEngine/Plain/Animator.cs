// Stand-in for UnityEngine's Animator (engine not available here): the current state, no posing.
using System;
using System.Text;

namespace UnityEngine
{
	public enum AvatarIKGoal
	{
		LeftFoot = 0,
		RightFoot = 1,
		LeftHand = 2,
		RightHand = 3
	}

	public struct AnimatorStateInfo
	{
		internal int _hash;

		public bool IsName(string name)
		{
			return _hash != 0 && Animator.StringToHash(name) == _hash;
		}

		// There is no controller data: every state lasts 1 s.
		public float length
		{
			get { return 1f; }
		}
	}

	public class Animator : Behaviour
	{
		[NonSerialized] int _state;

		// Unity's hash of a state or parameter name (CRC-32 of its UTF-8 bytes).
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return (int)~crc;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			_state = stateNameHash;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { _hash = _state };
		}

		public void StopPlayback()
		{
		}

		public void SetFloat(string name, float value)
		{
		}

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
		{
		}

		public void SetIKPositionWeight(AvatarIKGoal goal, float value)
		{
		}

		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
		{
		}

		public void SetIKRotationWeight(AvatarIKGoal goal, float value)
		{
		}

		public void SetLookAtPosition(Vector3 lookAtPosition)
		{
		}

		public void SetLookAtWeight(float weight)
		{
		}
	}
}
