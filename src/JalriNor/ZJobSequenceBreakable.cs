using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JalriNor
{
	/// <summary>
	/// Runs jobs one after another and stops at the first that does not succeed: a check, then a
	/// payment, then the work paid for. Succeeds when every job did.
	/// </summary>
	public class ZJobSequenceBreakable : ZJob<ZAnsSimple>
	{
		private readonly ZIJob[] _jobs;
		private ZIJob _runningJob;

		public ZJobSequenceBreakable(params ZIJob[] jobs)
		{
			_jobs = jobs;
		}

		public ZJobSequenceBreakable(IEnumerable<ZIJob> jobs) : this(jobs.ToArray())
		{
		}

		protected override IEnumerator CoExecute()
		{
			foreach (ZIJob job in _jobs)
			{
				_runningJob = job;
				yield return ScheduleAndWaitJob(job);
				_runningJob = null;

				if (!job.isSuccessful)
				{
					Fetch(new ZAnsSimple(false));
					yield break;
				}
			}

			Fetch(new ZAnsSimple(true));
		}

		/// <summary>
		/// An interrupted sequence interrupts the job it is waiting for.
		/// </summary>
		protected override void DoForceFetch(ZAnsSimple forcedAns, ref ZIJob restoringJob)
		{
			StopAllCoroutines();
			if (_runningJob != null)
			{
				_runningJob.ForceFetch(forcedAns.isSuccessful);
				_runningJob = null;
			}
		}
	}
}
