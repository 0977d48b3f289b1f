// Part of the engine stand-in: starts, advances and stops coroutines. EngineLoop advances the waiting ones
// once per frame (and those waiting for the end of the frame after LateUpdate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> _all = new List<Coroutine>();

		static readonly object NextFrame = new object();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner._destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner, _root = routine, _methodName = methodName };
			owner._coroutines.Add(co);
			_all.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			if (co._done)
				return;
			co._done = true;
			co._owner._coroutines.Remove(co);
			_all.Remove(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in owner._coroutines.ToArray())
				Stop(co);
		}

		// Runs the coroutine until it yields something to wait for, or ends. A coroutine waiting for another
		// resumes when that one ends.
		static void Advance(Coroutine co)
		{
			co._running = true;
			try
			{
				while (!co._done)
				{
					IEnumerator top = co._root;
					bool moved;
					try
					{
						moved = top.MoveNext();
					}
					catch (Exception e)
					{
						Debug.LogException(e, co._owner);
						Finish(co);
						return;
					}
					if (co._done)
						return;
					if (!moved)
					{
						Finish(co);
						return;
					}
					object current = top.Current;
					if (current is CustomYieldInstruction custom)
					{
						// Checked on the frame pass, as the engine does, even when its wait is already over.
						Wait(co, custom);
						return;
					}
					if (current is IEnumerator nested)
					{
						// As the engine does, it runs at once as a coroutine of its own that this one waits for (a
						// stop of this one leaves it running).
						current = Start(co._owner, nested, null);
					}
					if (current is Coroutine other)
					{
						if (other._done || other == co)
							continue;
						other._waiters.Add(co);
						Wait(co, other);
						return;
					}
					if (current is AsyncOperation op && op.isDone)
						continue;
					if (current is WaitForSeconds wait)
						co._deadline = EngineLoop._time + wait._seconds;
					Wait(co, current ?? NextFrame);
					return;
				}
			}
			finally
			{
				co._running = false;
			}
		}

		static void Wait(Coroutine co, object what)
		{
			co._waitFor = what;
			co._yieldFrame = Time.frameCount;
		}

		static void Finish(Coroutine co)
		{
			Stop(co);
			foreach (Coroutine waiter in co._waiters.ToArray())
			{
				if (!waiter._done && !waiter._running && waiter._waitFor == co)
					Advance(waiter);
			}
			co._waiters.Clear();
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object what = co._waitFor;
			if (what is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (what is Coroutine other)
				return other._done;
			if (Time.frameCount <= co._yieldFrame)
				return false;
			if (what is WaitForSeconds)
				return EngineLoop._time >= co._deadline;
			if (what is CustomYieldInstruction custom)
				return !custom.keepWaiting;
			if (what is AsyncOperation op)
				return op.isDone;
			return true;
		}

		// One pass over the coroutines waiting when the pass begins.
		internal static void Tick(bool endOfFrame)
		{
			foreach (Coroutine co in _all.ToArray())
			{
				if (!co._done && !co._running && Ready(co, endOfFrame))
				{
					co._waitFor = null;
					Advance(co);
					// An instruction it yields in the pass is checked in the same pass.
					while (!endOfFrame && !co._done && co._waitFor is CustomYieldInstruction custom && !custom.keepWaiting)
					{
						co._waitFor = null;
						Advance(co);
					}
				}
			}
		}

		internal static void Clear()
		{
			_all.Clear();
		}
	}
}
