using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JalriNor
{
	/// <summary>
	/// Runs jobs one after another, each whatever the one before answered: refreshes that must
	/// follow an attempt even when it fails. Succeeds when every job did.
	/// </summary>
	public class ZJobSequenceUnbreakable : ZJob<ZAnsSimple>
	{
		private readonly ZIJob[] _jobs;
		private ZIJob _runningJob;

		public ZJobSequenceUnbreakable(params ZIJob[] jobs)
		{
			_jobs = jobs;
		}

		public ZJobSequenceUnbreakable(IEnumerable<ZIJob> jobs) : this(jobs.ToArray())
		{
		}

		protected override IEnumerator CoExecute()
		{
			bool allSuccessful = true;
			foreach (ZIJob job in _jobs)
			{
				_runningJob = job;
				yield return ScheduleAndWaitJob(job);
				_runningJob = null;
				allSuccessful &= job.isSuccessful;
			}

			Fetch(new ZAnsSimple(allSuccessful));
		}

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
