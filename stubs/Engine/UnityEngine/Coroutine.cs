// Stand-in for UnityEngine.Coroutine and the yield instructions (YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, WaitWhile, WaitUntil, CustomYieldInstruction).
// The coroutines themselves are run by EngineLoop (see Coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _root;
		internal string _methodName;
		internal bool _done;
		internal bool _running;

		// What the coroutine waits for since it last yielded.
		internal object _waitFor;
		internal int _yieldFrame;
		internal double _deadline;
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		double _until = -1;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (_until < 0)
					_until = EngineLoop._realtime + waitTime;
				if (EngineLoop._realtime < _until)
					return true;
				_until = -1;
				return false;
			}
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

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

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> _predicate;

		public WaitWhile(Func<bool> predicate)
		{
			_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return _predicate(); }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> _predicate;

		public WaitUntil(Func<bool> predicate)
		{
			_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !_predicate(); }
		}
	}

	// An operation that may finish later (scene loads, resource requests, web requests).
	public class AsyncOperation : YieldInstruction
	{
		bool _isDone;

		public bool isDone
		{
			get { return _isDone; }
			internal set
			{
				if (_isDone || !value)
					return;
				_isDone = true;
			}
		}

		/// <summary>
		/// progress is only ever 0 or 1 in this stub. Unity reports intermediate progress while the
		/// operation runs.
		/// </summary>
		public float progress
		{
			get { return _isDone ? 1f : 0f; }
		}
	}
}
