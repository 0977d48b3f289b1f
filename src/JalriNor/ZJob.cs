using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalriNor.Skeleton;

namespace JalriNor
{
	/// <summary>
	/// Base of the jobs. Schedule runs DoExecute at once (by default it starts CoExecute as a
	/// coroutine); the job then executes until Fetch gives it its answer, or until ForceFetch ends it
	/// with the answer CreateForceFetchAns makes. A job runs once; scheduling it again, or fetching
	/// it twice, is ignored. Its coroutines run on the job manager, so they do not stop when the
	/// object that scheduled the job goes away; they end when it is fetched.
	/// </summary>
	public abstract class ZJob<TAns> : ZIJob where TAns : ZAns
	{
		private enum State
		{
			created,
			executing,
			fetched
		}

		private State _state = State.created;
		private TAns _fetchedAns;
		private List<Coroutine> _coroutines = new List<Coroutine>();

		public event Action<ZIJob> eventFetch;

		public TAns ans
		{
			get { return _fetchedAns; }
		}

		public bool isExecuting
		{
			get { return _state == State.executing; }
		}

		public bool isFetched
		{
			get { return _state == State.fetched; }
		}

		public bool isSuccessful
		{
			get { return _fetchedAns != null && _fetchedAns.isSuccessful; }
		}

		/// <summary>
		/// The job that scheduled this one through ScheduleAndWaitJob, if any.
		/// </summary>
		public ZIJob parentJob { get; private set; }

		/// <summary>
		/// The component the job's coroutines run on.
		/// </summary>
		public MonoBehaviour jobScript
		{
			get { return ZNewGlob<ZJobManager>.instance; }
		}

		public void Schedule(ZIJob parentJob = null, ZJobContainer container = null)
		{
			if (_state != State.created)
			{
				Debug.LogWarning(string.Format("{0} is scheduled again and is left as it is", GetType().Name));
				return;
			}

			_state = State.executing;
			this.parentJob = parentJob;
			if (container != null)
			{
				container.Add(this);
			}

			DoExecute();
		}

		public void ForceFetch(bool ansCode)
		{
			if (_state != State.executing)
			{
				return;
			}

			TAns forcedAns = CreateForceFetchAns(ansCode);
			ZIJob restoringJob = null;
			DoForceFetch(forcedAns, ref restoringJob);
			Finish(forcedAns);
			RaiseFetch();

			// A job that puts things back after the interruption runs once this one has ended.
			if (restoringJob != null)
			{
				restoringJob.Schedule();
			}
		}

		/// <summary>
		/// Schedules job as a child of this one and returns what to yield to wait until it is
		/// fetched.
		/// </summary>
		public IEnumerator ScheduleAndWaitJob(ZIJob job)
		{
			return ZMonoBehaviourExtJob.ScheduleAndWait(job, this, null);
		}

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = jobScript.StartCoroutine(CoOwned(routine));
			_coroutines.RemoveAll(x => x == null);
			_coroutines.Add(coroutine);
			return coroutine;
		}

		public void StopCoroutine(Coroutine coroutine)
		{
			if (coroutine != null && _coroutines.Remove(coroutine))
			{
				jobScript.StopCoroutine(coroutine);
			}
		}

		/// <summary>
		/// Stops the coroutines this job started (with the enumerators they yielded), and only those.
		/// </summary>
		public void StopAllCoroutines()
		{
			MonoBehaviour script = jobScript;
			foreach (Coroutine coroutine in _coroutines)
			{
				if (coroutine != null)
				{
					script.StopCoroutine(coroutine);
				}
			}

			_coroutines.Clear();
		}

		/// <summary>
		/// Runs routine; an enumerator it yields runs as a coroutine of this job too, since the
		/// engine runs it as a coroutine of its own that a stop of the one yielding it leaves running.
		/// </summary>
		private IEnumerator CoOwned(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
				IEnumerator nested = routine.Current as IEnumerator;
				yield return nested != null && !(nested is CustomYieldInstruction) ? StartCoroutine(nested) : routine.Current;
			}
		}

		#endregion

		protected void Fetch(TAns fetchedAns)
		{
			if (_state != State.executing)
			{
				return;
			}

			Finish(fetchedAns);
			// A fetched job's coroutines end with it (one still waiting would go on over what DoFetch cleared).
			StopAllCoroutines();
			DoFetch(fetchedAns);
			RaiseFetch();
		}

		#region Hooks

		/// <summary>
		/// Starts the work; by default runs CoExecute as a coroutine.
		/// </summary>
		protected virtual void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		protected virtual IEnumerator CoExecute()
		{
			yield break;
		}

		/// <summary>
		/// Called after a normal fetch, not after a forced one.
		/// </summary>
		protected virtual void DoFetch(TAns fetchedAns)
		{
		}

		/// <summary>
		/// Called before a forced fetch ends the job; restoringJob, if set, is scheduled after it.
		/// </summary>
		protected virtual void DoForceFetch(TAns forcedAns, ref ZIJob restoringJob)
		{
		}

		/// <summary>
		/// By default an answer of TAns made through its constructor taking the code, and null when
		/// it has none.
		/// </summary>
		protected virtual TAns CreateForceFetchAns(bool ansCode)
		{
			var constructor = typeof(TAns).GetConstructor(new[] { typeof(bool) });
			return constructor == null ? null : (TAns) constructor.Invoke(new object[] { ansCode });
		}

		#endregion

		private void Finish(TAns fetchedAns)
		{
			_fetchedAns = fetchedAns;
			_state = State.fetched;
		}

		private void RaiseFetch()
		{
			if (eventFetch != null)
			{
				eventFetch(this);
			}
		}
	}
}
