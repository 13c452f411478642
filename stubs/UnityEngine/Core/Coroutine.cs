// Stand-in for UnityEngine's coroutine types (engine not available here): Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// Finished unless a subclass says otherwise (ResourceRequest loads at once).
	public class AsyncOperation : YieldInstruction
	{
		internal bool done = true;

		public bool isDone
		{
			get { return done; }
		}
	}

	// Yielded as a nested IEnumerator: waits a frame at a time while keepWaiting.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame }

		internal readonly MonoBehaviour _owner;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		Wait _wait;
		int _mark;
		double _until;
		object _on;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_stack.Push(routine);
		}

		// Runs to the next yield; nested IEnumerators run inside, a finished one hands back to its caller at once.
		internal void Advance()
		{
			while (!_done)
			{
				IEnumerator top = _stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					_done = true;
					Debug.LogException(e);
					return;
				}
				if (_done)
				{
					return;
				}
				if (!more)
				{
					_stack.Pop();
					if (_stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					_stack.Push((IEnumerator)y);
					continue;
				}
				_on = y is Coroutine || y is AsyncOperation ? y : null;
				_wait = y is WaitForSeconds ? Wait.Seconds : y is WaitForFixedUpdate ? Wait.Fixed : y is WaitForEndOfFrame ? Wait.EndOfFrame : Wait.Frame;
				_mark = _wait == Wait.Fixed ? PlayerLoop.s_fixedSteps : _wait == Wait.EndOfFrame ? PlayerLoop.s_frameEnds : Time.s_frameCount;
				if (_wait == Wait.Seconds)
				{
					_until = Time.s_time + ((WaitForSeconds)y).m_Seconds;
				}
				return;
			}
		}

		// Those that yielded this one go on at once, as in Unity.
		void Finish()
		{
			_done = true;
			foreach (Coroutine co in PlayerLoop.s_coroutines.ToArray())
			{
				if (!co._done && co._on == this)
				{
					co._on = null;
					co.Advance();
				}
			}
		}

		// Whether the pass of this phase (Frame: after Update, Fixed, EndOfFrame) resumes it.
		internal bool Ready(Wait phase)
		{
			if (_wait == Wait.Fixed || _wait == Wait.EndOfFrame)
			{
				return phase == _wait && (phase == Wait.Fixed ? PlayerLoop.s_fixedSteps : PlayerLoop.s_frameEnds) > _mark;
			}
			if (phase != Wait.Frame || Time.s_frameCount <= _mark)
			{
				return false;
			}
			if (_wait == Wait.Seconds)
			{
				return Time.s_time >= _until - 1e-6;
			}
			return _on is Coroutine ? ((Coroutine)_on)._done : !(_on is AsyncOperation) || ((AsyncOperation)_on).isDone;
		}
	}
}
