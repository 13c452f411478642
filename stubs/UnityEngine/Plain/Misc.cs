// Stand-in for UnityEngine's ParticleSystem, Gizmos, AndroidJavaClass and WWW (engine not available here): nothing drawn, no Java, no network.
using System;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1
	}

	// Plays for its duration of game time (a looping one until Stop); no particles are made.
	public sealed class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Looping = true;
		[SerializeField] Color m_StartColor = Color.white;
		[NonSerialized] bool _playing;
		[NonSerialized] float _start;

		public float duration
		{
			get { return m_Duration; }
		}

		public Color startColor
		{
			get { return m_StartColor; }
			set { m_StartColor = value; }
		}

		public bool isPlaying
		{
			get { return _playing && (m_Looping || Time.time - _start < m_Duration); }
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
			{
				if (!ps.isPlaying)
				{
					ps._playing = true;
					ps._start = Time.time;
				}
			}
		}

		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
			{
				ps._playing = false;
			}
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	// The native ad bridge: each call is logged and does nothing.
	public class AndroidJavaObject
	{
		readonly string _className;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass " + _className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public sealed class WWWForm
	{
	}

	// There is no network: a request is done at once with an error and no data.
	public class WWW : CustomYieldInstruction
	{
		readonly string _url;

		public WWW(string url)
		{
			_url = url;
		}

		public override bool keepWaiting
		{
			get { return false; }
		}

		public string error
		{
			get { return "Cannot connect to destination host (no network): " + _url; }
		}

		public byte[] bytes
		{
			get { return new byte[0]; }
		}
	}
}
