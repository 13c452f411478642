// Stand-in for UnityEngine's legacy Animation, AnimationState and AnimationClip (engine not available here): times and weights, no posing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public class Motion : Object
	{
	}

	// Its data may give "m_Length" (seconds), "m_FrameRate" and "wrapMode"; a blank clip lasts 1 s.
	public class AnimationClip : Motion
	{
		[SerializeField] float m_Length = 1f;
		[SerializeField] float m_FrameRate = 30f;
		[SerializeField] WrapMode m_WrapMode;

		public AnimationClip()
		{
		}

		public float length
		{
			get { return m_Length; }
		}

		public float frameRate
		{
			get { return m_FrameRate; }
			set { m_FrameRate = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		/// <summary>
		/// Empty in this stub, unlike Unity, which poses the GameObject as the clip stands at that
		/// time.
		/// </summary>
		public void SampleAnimation(GameObject go, float time)
		{
		}
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y)
		{
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(TrackedReference x, TrackedReference y)
		{
			return !ReferenceEquals(x, y);
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	// Every accessor first brings the owning Animation up to Time.time.
	public sealed class AnimationState : TrackedReference
	{
		readonly Animation _owner;
		readonly AnimationClip _clip;
		readonly string _name;
		internal float _time;
		internal float _speed = 1f;
		internal float _weight;
		internal bool _enabled;
		internal WrapMode _wrapMode;
		int _layer;
		AnimationBlendMode _blendMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			_owner = owner;
			_clip = clip;
			_name = name;
			_wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
		}

		public string name
		{
			get { return _name; }
		}

		public AnimationClip clip
		{
			get { return _clip; }
		}

		public float length
		{
			get { return _clip.length; }
		}

		public float time
		{
			get { _owner.Advance(); return _time; }
			set { _owner.Advance(); _time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { _owner.Advance(); return _speed; }
			set { _owner.Advance(); _speed = value; }
		}

		public float weight
		{
			get { _owner.Advance(); return _weight; }
			set { _owner.Advance(); _weight = value; }
		}

		public bool enabled
		{
			get { _owner.Advance(); return _enabled; }
			set { _owner.Advance(); _enabled = value; }
		}

		public int layer
		{
			get { return _layer; }
			set { _layer = value; }
		}

		public AnimationBlendMode blendMode
		{
			get { return _blendMode; }
			set { _blendMode = value; }
		}

		/// <summary>
		/// Empty here, so the state still covers every transform; in Unity this limits it to the
		/// given transform (and its children when recursive).
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive = true)
		{
		}

		internal void Halt()
		{
			_enabled = false;
			_time = 0f;
		}
	}

	// Serialized as Unity does: "m_Animation" (default clip), "m_Animations", "m_WrapMode", "m_PlayAutomatically".
	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] WrapMode m_WrapMode;
		[SerializeField] bool m_PlayAutomatically = true;
		[NonSerialized] List<AnimationState> _states;
		[NonSerialized] readonly List<AnimationState> _queue = new List<AnimationState>();
		[NonSerialized] float _last;

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		List<AnimationState> states
		{
			get
			{
				if (_states == null)
				{
					_states = new List<AnimationState>();
					_last = Time.time;
					foreach (AnimationClip c in m_Animations)
					{
						if (c != null && Find(c.name) == null)
						{
							_states.Add(new AnimationState(this, c, c.name));
						}
					}
					if (m_Animation != null && Find(m_Animation.name) == null)
					{
						_states.Add(new AnimationState(this, m_Animation, m_Animation.name));
					}
				}
				return _states;
			}
		}

		AnimationState Find(string name)
		{
			return _states.Find(s => s.name == name);
		}

		public AnimationState this[string name]
		{
			get { Advance(); return Find(name); }
		}

		public bool isPlaying
		{
			get { Advance(); return states.Exists(s => s._enabled); }
		}

		internal override void OnEngineAwake()
		{
			if (m_PlayAutomatically && m_Animation != null)
			{
				Play(m_Animation.name);
			}
		}

		// Runs the enabled states on by the game time passed since the last look: a Once/Default state
		// stops (and rewinds) at its end, ClampForever holds there, and a queued state starts when all have stopped.
		internal void Advance()
		{
			List<AnimationState> all = states;
			float now = Time.time;
			float dt = now - _last;
			_last = now;
			if (dt <= 0f || isAsset || !isActiveAndEnabled)
			{
				return;
			}
			float endedAt = float.MinValue;
			foreach (AnimationState s in all)
			{
				if (!s._enabled)
				{
					continue;
				}
				s._time += dt * s._speed;
				float len = s.length;
				if (s._wrapMode == WrapMode.ClampForever)
				{
					s._time = Mathf.Clamp(s._time, 0f, len);
				}
				else if (s._wrapMode == WrapMode.Default || s._wrapMode == WrapMode.Once)
				{
					float over = s._speed > 0f ? s._time - len : s._speed < 0f ? -s._time : -1f;
					if (over >= 0f)
					{
						s.Halt();
						endedAt = Mathf.Max(endedAt, now - over / Mathf.Abs(s._speed));
					}
				}
			}
			if (_queue.Count > 0 && !all.Exists(s => s._enabled))
			{
				AnimationState next = _queue[0];
				_queue.RemoveAt(0);
				Start(next);
				next._time += (endedAt > float.MinValue ? now - endedAt : 0f) * next._speed;
			}
		}

		void Start(AnimationState state)
		{
			state._enabled = true;
			state._weight = 1f;
		}

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			foreach (AnimationState s in states)
			{
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
				{
					s.Halt();
					_queue.Remove(s);
				}
			}
			Start(state);
			return true;
		}

		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return null;
			}
			if (queue == QueueMode.PlayNow || !states.Exists(s => s._enabled))
			{
				Play(animation, mode);
			}
			else if (!_queue.Contains(state))
			{
				// The state itself is queued and returned, unlike Unity, which queues and returns
				// a new copy of the state, so there the same clip can be queued more than once.
				_queue.Add(state);
			}
			return state;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state._enabled;
		}

		public void Stop()
		{
			Advance();
			_queue.Clear();
			foreach (AnimationState s in states)
			{
				s.Halt();
			}
		}

		// Nothing is posed here; sampling only brings the times up to date.
		public void Sample()
		{
			Advance();
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		public void RemoveClip(AnimationClip clip)
		{
			Advance();
			states.RemoveAll(s => s.clip == clip);
			_queue.RemoveAll(s => s.clip == clip);
		}

		public IEnumerator GetEnumerator()
		{
			Advance();
			return states.ToArray().GetEnumerator();
		}
	}
}
