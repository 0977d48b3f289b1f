using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// A piece of presentation (a move, a fade, a sound) played by a ZAspectAction with a context of
	/// values. Begin starts it; it is begun until End, which the action calls itself when done or a
	/// caller calls to cut it short. Ending stops the coroutines the action started.
	/// </summary>
	public abstract class ZAction : MonoBehaviour
	{
		/// <summary>
		/// Whether a value is set to the one given or moved by it.
		/// </summary>
		public enum ChangeType
		{
			ChangeTo,
			ChangeBy
		}

		/// <summary>
		/// One frame of an eased change: dt is the share of the whole change this frame makes.
		/// </summary>
		public struct Tick
		{
			public float dt;
		}

		private ZActionTimer _actionTimer = new ZActionTimer();

		public ZActionTimer actionTimer
		{
			get { return _actionTimer; }
		}

		public bool isBegun { get; private set; }

		/// <summary>
		/// The values the action is played with.
		/// </summary>
		public ZActionContext context { get; private set; }

		/// <summary>
		/// The aspect that played the action.
		/// </summary>
		public ZAspectAction aspect { get; private set; }

		/// <summary>
		/// Starts the action; one already begun is ended first.
		/// </summary>
		public void Begin(ZAspectAction aspect, ZActionContext context)
		{
			TryEnd();
			this.aspect = aspect;
			this.context = context ?? new ZActionContext();
			isBegun = true;
			DoBegin();
		}

		public void End()
		{
			if (!isBegun)
			{
				return;
			}

			isBegun = false;
			StopAllCoroutines();
			DoEnd();
		}

		/// <summary>
		/// Ends the action if it is begun; returns whether it was.
		/// </summary>
		public bool TryEnd()
		{
			if (!isBegun)
			{
				return false;
			}

			End();
			return true;
		}

		/// <summary>
		/// Starts the work. The action stays begun until something calls End.
		/// </summary>
		protected virtual void DoBegin()
		{
		}

		/// <summary>
		/// Runs routine as the action's main coroutine: the action ends when it finishes.
		/// </summary>
		protected Coroutine RunMainCoroutine(IEnumerator routine)
		{
			return StartCoroutine(CoMain(routine));
		}

		private IEnumerator CoMain(IEnumerator routine)
		{
			yield return routine;
			End();
		}

		protected virtual void DoEnd()
		{
		}

		/// <summary>
		/// One tick a frame over duration seconds of the clock: the shares of change they make follow
		/// easeFunc and add up to 1. Meant for a coroutine that yields once per tick.
		/// </summary>
		protected IEnumerable<Tick> EnEaseTime(ZEaseFunc easeFunc, float duration, ZTimeType timeType)
		{
			float passed = 0f;
			float done = 0f;
			while (passed < duration)
			{
				passed = Mathf.Min(duration, passed + ZActionTimer.DeltaTime(timeType));
				float eased = easeFunc != null ? easeFunc.Evaluate(passed / duration) : passed / duration;
				yield return new Tick { dt = eased - done };
				done = eased;
			}
		}

		/// <summary>
		/// Calls apply with the share of duration passed, from 0 each frame up to 1 at the end, by
		/// the frame clock; a duration of 0 or less applies 1 at once.
		/// </summary>
		protected IEnumerator CoTween(float duration, Action<float> apply)
		{
			float passed = 0f;
			while (passed < duration)
			{
				apply(passed / duration);
				yield return null;
				passed += Time.deltaTime;
			}

			apply(1f);
		}
	}
}
