// Stand-in for UnityEngine's Keyframe and AnimationCurve (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Public fields (not properties) so the Resources loader can fill them by name.
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys = new Keyframe[0];
		[SerializeField] WrapMode m_PreInfinity;
		[SerializeField] WrapMode m_PostInfinity;

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
				Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public WrapMode preWrapMode { get { return m_PreInfinity; } set { m_PreInfinity = value; } }
		public WrapMode postWrapMode { get { return m_PostInfinity; } set { m_PostInfinity = value; } }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			// When timeStart equals timeEnd, this stub still builds two keys at the same time with
			// zero tangents. Unity instead returns a curve with a single key at that time.
			float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		// Index of the new key, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Length && m_Keys[i].time < key.time)
				i++;
			if (i < m_Keys.Length && m_Keys[i].time == key.time)
				return -1;
			List<Keyframe> list = new List<Keyframe>(m_Keys);
			list.Insert(i, key);
			m_Keys = list.ToArray();
			return i;
		}

		// The new key and its neighbours get smooth (auto) tangents.
		public int AddKey(float time, float value)
		{
			int i = AddKey(new Keyframe(time, value));
			if (i >= 0)
				for (int k = Math.Max(0, i - 1); k <= Math.Min(m_Keys.Length - 1, i + 1); k++)
					SmoothTangents(k);
			return i;
		}

		// Slope through the neighbours (one-sided at the ends).
		void SmoothTangents(int i)
		{
			Keyframe a = m_Keys[Math.Max(0, i - 1)];
			Keyframe b = m_Keys[Math.Min(m_Keys.Length - 1, i + 1)];
			float slope = b.time == a.time ? 0f : (b.value - a.value) / (b.time - a.time);
			m_Keys[i].inTangent = slope;
			m_Keys[i].outTangent = slope;
		}

		// Hermite between keys using their tangents; clamped outside unless looping.
		public float Evaluate(float time)
		{
			int n = m_Keys.Length;
			if (n == 0)
				return 0f;
			if (n == 1)
				return m_Keys[0].value;
			float first = m_Keys[0].time, last = m_Keys[n - 1].time, len = last - first;
			if (time < first)
				time = Wrap(m_PreInfinity, time, first, len);
			else if (time > last)
				time = Wrap(m_PostInfinity, time, first, len);
			if (time <= first)
				return m_Keys[0].value;
			if (time >= last)
				return m_Keys[n - 1].value;
			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float dt = k1.time - k0.time;
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			// Only the plain cubic Hermite form is used here. This stub's Keyframe has no weight
			// fields, whereas Unity's Keyframe also carries in/out weights and a weighted mode,
			// and Unity's Evaluate takes them into account.
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
		}

		static float Wrap(WrapMode mode, float time, float first, float len)
		{
			if (len <= 0f)
				return first;
			if (mode == WrapMode.Loop)
				return first + Mathf.Repeat(time - first, len);
			if (mode == WrapMode.PingPong)
				return first + Mathf.PingPong(time - first, len);
			return time;
		}
	}
}
