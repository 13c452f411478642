// Stand-in for the GoKitLite tween library (vendor source not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Tweens advance in Update (physics tweens in FixedUpdate). Each maps elapsed time through the
/// easing function (t, d) or the animation curve to a 0..1 progress and applies it.
/// </summary>
public class GoKitLite : MonoBehaviour
{
	public enum LoopType
	{
		None,
		RestartFromBeginning,
		Loop
	}

	static GoKitLite _instance;

	public static GoKitLite instance
	{
		get
		{
			if (_instance == null)
				init();
			return _instance;
		}
	}

	public static void init()
	{
		if (_instance != null)
			return;
		var go = new GameObject("GoKitLite");
		DontDestroyOnLoad(go);
		_instance = go.AddComponent<GoKitLite>();
	}

	public class Tween
	{
		internal UnityEngine.Object owner;
		internal Transform transform;
		internal float duration, delay, elapsed;
		internal bool unscaled, started, done;
		internal Func<float, float, float> ease;
		internal AnimationCurve curve;
		internal LoopType loopType;
		internal int loops;
		internal Action begin;
		internal Action<float> apply;
		internal Action onComplete;
		internal Action<Transform> onCompleteTransform;

		/// <summary>loops is the number of runs; zero or less repeats until stopped.</summary>
		public Tween setLoopType(LoopType loopType, int loops = 0)
		{
			this.loopType = loopType;
			this.loops = loops;
			return this;
		}

		public Tween setAnimationCurve(AnimationCurve curve)
		{
			this.curve = curve;
			return this;
		}

		public Tween setCompletionHandler(Action handler)
		{
			onComplete = handler;
			return this;
		}

		public Tween setCompletionHandler(Action<Transform> handler)
		{
			onCompleteTransform = handler;
			return this;
		}

		public TweenReference getReference()
		{
			return new TweenReference(this);
		}

		float Progress(float t)
		{
			float d = duration;
			if (d <= 0f)
				t = d = 1f;
			if (curve != null)
				return curve.Evaluate(t / d);
			return ease != null ? ease(t, d) : t / d;
		}

		internal void Tick(float dt)
		{
			if (done || owner == null)
			{
				done = true;
				return;
			}

			elapsed += dt;
			if (elapsed < delay)
				return;
			if (!started)
			{
				started = true;
				if (begin != null)
					begin();
			}

			float t = Mathf.Min(elapsed - delay, duration);
			apply(Progress(t));
			if (elapsed - delay < duration)
				return;

			// Both loop types start the next run from the start values.
			if (loopType != LoopType.None && (loops <= 0 || --loops > 0))
				elapsed -= duration;
			else
				Complete();
		}

		internal void stop(bool bringToCompletion)
		{
			if (done)
				return;
			if (!bringToCompletion || owner == null)
			{
				done = true;
				return;
			}
			if (!started && begin != null)
				begin();
			apply(Progress(duration));
			Complete();
		}

		void Complete()
		{
			done = true;
			if (onComplete != null)
				onComplete();
			if (onCompleteTransform != null)
				onCompleteTransform(transform);
		}
	}

	public class PhysicsTween : Tween
	{
		public new PhysicsTween setLoopType(LoopType loopType, int loops = 0)
		{
			base.setLoopType(loopType, loops);
			return this;
		}

		public new PhysicsTween setAnimationCurve(AnimationCurve curve)
		{
			base.setAnimationCurve(curve);
			return this;
		}

		public new PhysicsTween setCompletionHandler(Action handler)
		{
			base.setCompletionHandler(handler);
			return this;
		}

		public new PhysicsTweenReference getReference()
		{
			return new PhysicsTweenReference(this);
		}
	}

	/// <summary>A default reference is inactive and ignores stop.</summary>
	public struct TweenReference
	{
		readonly Tween _tween;

		internal TweenReference(Tween tween)
		{
			_tween = tween;
		}

		public bool active
		{
			get { return _tween != null && !_tween.done; }
		}

		public void stop(bool bringToCompletion)
		{
			if (_tween != null)
				_tween.stop(bringToCompletion);
		}
	}

	public struct PhysicsTweenReference
	{
		readonly Tween _tween;

		internal PhysicsTweenReference(Tween tween)
		{
			_tween = tween;
		}

		public void stop(bool bringToCompletion)
		{
			if (_tween != null)
				_tween.stop(bringToCompletion);
		}
	}

	readonly List<Tween> _tweens = new List<Tween>();
	readonly List<Tween> _physicsTweens = new List<Tween>();

	static T Add<T>(List<Tween> list, T tween, UnityEngine.Object owner, Transform t, float duration, float delay, Func<float, float, float> ease, bool unscaled) where T : Tween
	{
		tween.owner = owner;
		tween.transform = t;
		tween.duration = duration;
		tween.delay = delay;
		tween.ease = ease;
		tween.unscaled = unscaled;
		list.Add(tween);
		return tween;
	}

	T Vector<T>(List<Tween> list, T tween, UnityEngine.Object owner, Transform t, float duration, float delay, Func<float, float, float> ease, bool unscaled, Func<Vector3> get, Action<Vector3> set, Vector3 target, bool isRelative, bool angles) where T : Tween
	{
		Vector3 from = Vector3.zero, to = target;
		Add(list, tween, owner, t, duration, delay, ease, unscaled);
		tween.begin = () =>
		{
			from = get();
			if (isRelative)
				to = from + target;
			else if (angles)
				from = new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z));
		};
		tween.apply = v => set(from + (to - from) * v);
		return tween;
	}

	// The angle equal to a (mod 360) that lies nearest b, so absolute rotations take the short way.
	static float Near(float a, float b)
	{
		float d = (a - b) % 360f;
		if (d > 180f)
			d -= 360f;
		else if (d < -180f)
			d += 360f;
		return b + d;
	}

	public Tween positionTo(Transform t, float duration, Vector3 target, float delay = 0, Func<float, float, float> easeFunction = null, bool isRelative = false, bool useUnscaledTime = false)
	{
		return Vector(_tweens, new Tween(), t, t, duration, delay, easeFunction, useUnscaledTime, () => t.position, v => t.position = v, target, isRelative, false);
	}

	public Tween localPositionTo(Transform t, float duration, Vector3 target, float delay = 0, Func<float, float, float> easeFunction = null, bool isRelative = false, bool useUnscaledTime = false)
	{
		return Vector(_tweens, new Tween(), t, t, duration, delay, easeFunction, useUnscaledTime, () => t.localPosition, v => t.localPosition = v, target, isRelative, false);
	}

	public Tween rotationTo(Transform t, float duration, Vector3 target, float delay = 0, Func<float, float, float> easeFunction = null, bool isRelative = false, bool useUnscaledTime = false)
	{
		return Vector(_tweens, new Tween(), t, t, duration, delay, easeFunction, useUnscaledTime, () => t.eulerAngles, v => t.eulerAngles = v, target, isRelative, true);
	}

	public Tween localRotationTo(Transform t, float duration, Vector3 target, float delay = 0, Func<float, float, float> easeFunction = null, bool isRelative = false, bool useUnscaledTime = false)
	{
		return Vector(_tweens, new Tween(), t, t, duration, delay, easeFunction, useUnscaledTime, () => t.localEulerAngles, v => t.localEulerAngles = v, target, isRelative, true);
	}

	public Tween scaleTo(Transform t, float duration, Vector3 target, float delay = 0, Func<float, float, float> easeFunction = null, bool isRelative = false, bool useUnscaledTime = false)
	{
		return Vector(_tweens, new Tween(), t, t, duration, delay, easeFunction, useUnscaledTime, () => t.localScale, v => t.localScale = v, target, isRelative, false);
	}

	/// <summary>action gets the transform and the eased progress (0 at the start, 1 at the end).</summary>
	public Tween customAction(Transform t, float duration, Action<Transform, float> action, float delay = 0, Func<float, float, float> easeFunction = null, bool useUnscaledTime = false)
	{
		var tween = Add(_tweens, new Tween(), t, t, duration, delay, easeFunction, useUnscaledTime);
		tween.apply = v => action(t, v);
		return tween;
	}

	static readonly string[] _rectValues = { "anchoredPosition", "anchorMax", "anchorMin", "offsetMax", "offsetMin", "pivot", "sizeDelta" };

	/// <summary>
	/// settings is a GoKitLiteRectSettings, which lives in the game assembly, so its values are read
	/// by name: each field names the RectTransform property it drives and holds targetValue and
	/// enabled. Enabled values are applied in the order GoKitLiteRectSettings.SnapTransform uses.
	/// </summary>
	public Tween rectTweenTo(RectTransform t, float duration, object settings, float delay = 0, Func<float, float, float> easeFunction = null, bool useUnscaledTime = false)
	{
		var props = new List<PropertyInfo>();
		var to = new List<Vector2>();
		foreach (string name in _rectValues)
		{
			object value = settings.GetType().GetField(name).GetValue(settings);
			if (value == null || !(bool)value.GetType().GetField("enabled").GetValue(value))
				continue;
			props.Add(typeof(RectTransform).GetProperty(name));
			to.Add((Vector2)value.GetType().GetField("targetValue").GetValue(value));
		}

		var from = new Vector2[props.Count];
		var tween = Add(_tweens, new Tween(), t, t, duration, delay, easeFunction, useUnscaledTime);
		tween.begin = () =>
		{
			for (int i = 0; i < from.Length; i++)
				from[i] = (Vector2)props[i].GetValue(t);
		};
		tween.apply = v =>
		{
			for (int i = 0; i < from.Length; i++)
				props[i].SetValue(t, from[i] + (to[i] - from[i]) * v);
		};
		return tween;
	}

	public PhysicsTween physicsPositionTo(Rigidbody r, float duration, Vector3 target, float delay = 0, Func<float, float, float> easeFunction = null, bool isRelative = false)
	{
		return Vector(_physicsTweens, new PhysicsTween(), r, r.transform, duration, delay, easeFunction, false, () => r.position, v => r.MovePosition(v), target, isRelative, false);
	}

	/// <summary>target is in Euler angles, as in rotationTo.</summary>
	public PhysicsTween physicsRotationTo(Rigidbody r, float duration, Vector3 target, float delay = 0, Func<float, float, float> easeFunction = null, bool isRelative = false)
	{
		return Vector(_physicsTweens, new PhysicsTween(), r, r.transform, duration, delay, easeFunction, false, () => r.rotation.eulerAngles, v => r.MoveRotation(Quaternion.Euler(v)), target, isRelative, true);
	}

	void Update()
	{
		Advance(_tweens, Time.deltaTime, Time.unscaledDeltaTime);
	}

	void FixedUpdate()
	{
		Advance(_physicsTweens, Time.deltaTime, Time.deltaTime);
	}

	// Tweens added by a completion handler start on the next pass.
	static void Advance(List<Tween> list, float dt, float unscaledDt)
	{
		int count = list.Count;
		for (int i = 0; i < count; i++)
		{
			Tween tween = list[i];
			try
			{
				tween.Tick(tween.unscaled ? unscaledDt : dt);
			}
			catch (Exception e)
			{
				tween.done = true;
				Debug.LogError(e);
			}
		}
		list.RemoveAll(tween => tween.done);
	}

	void OnDestroy()
	{
		foreach (Tween tween in _tweens)
			tween.done = true;
		foreach (Tween tween in _physicsTweens)
			tween.done = true;
	}
}
