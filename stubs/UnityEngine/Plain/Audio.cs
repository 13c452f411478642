// Stand-in for UnityEngine's audio (AudioSource, AudioClip, AudioListener) (engine not available here): nothing is heard; a play lasts its clip's length of game time.
using System;

namespace UnityEngine
{
	public class AudioBehaviour : Behaviour
	{
	}

	// Its data may give "m_Length" in seconds; a blank clip lasts 1 s.
	public sealed class AudioClip : Object
	{
		[SerializeField] float m_Length = 1f;

		internal AudioClip()
		{
		}

		public float length
		{
			get { return m_Length; }
		}
	}

	public sealed class AudioListener : AudioBehaviour
	{
		static AudioListener()
		{
			PlayerLoop.resetHooks += () =>
			{
				volume = 1f;
				pause = false;
			};
		}

		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : AudioBehaviour
	{
		[SerializeField] AudioClip m_audioClip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_Mute;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] bool m_IgnoreListenerVolume;
		[NonSerialized] bool _playing;
		[NonSerialized] float _start;
		[NonSerialized] float _pausedTime;

		public AudioClip clip
		{
			get { return m_audioClip; }
			set { m_audioClip = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp(value, 0f, 1f); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool mute
		{
			get { return m_Mute; }
			set { m_Mute = value; }
		}

		public bool playOnAwake
		{
			get { return m_PlayOnAwake; }
			set { m_PlayOnAwake = value; }
		}

		public bool ignoreListenerVolume
		{
			get { return m_IgnoreListenerVolume; }
			set { m_IgnoreListenerVolume = value; }
		}

		// Playing from Play until the clip's length (over pitch) of game time has passed; a loop plays until Stop.
		public bool isPlaying
		{
			get { return _playing && m_audioClip != null && (m_Loop || Elapsed() < m_audioClip.length); }
		}

		public float time
		{
			get
			{
				if (m_audioClip == null)
				{
					return 0f;
				}
				if (!_playing)
				{
					return _pausedTime;
				}
				float t = Elapsed();
				return m_Loop && m_audioClip.length > 0f ? t % m_audioClip.length : Mathf.Min(t, m_audioClip.length);
			}
		}

		float Elapsed()
		{
			return Mathf.Max(0f, Time.time - _start) * Mathf.Abs(m_Pitch);
		}

		internal override void OnEngineAwake()
		{
			if (m_PlayOnAwake && m_audioClip != null)
			{
				Play();
			}
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			_playing = true;
			_start = Time.time + delay;
		}

		public void Stop()
		{
			_playing = false;
			_pausedTime = 0f;
		}

		public void Pause()
		{
			_pausedTime = time;
			_playing = false;
		}
	}
}
