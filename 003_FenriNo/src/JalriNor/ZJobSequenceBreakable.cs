using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JalriNor
{
	/// <summary>
	/// Runs its jobs one after another and stops at the first that fails. It succeeds when every
	/// job has succeeded; with no jobs it succeeds at once.
	/// </summary>
	public class ZJobSequenceBreakable : ZJobSimple<ZAnsSimple>
	{
		private List<ZIJob> _jobs;

		public ZJobSequenceBreakable(params ZIJob[] jobs)
			: this((IEnumerable<ZIJob>) jobs)
		{
		}

		public ZJobSequenceBreakable(IEnumerable<ZIJob> jobs)
		{
			_jobs = jobs.Where(x => x != null).ToList();
		}

		protected override IEnumerator CoExecute()
		{
			foreach (ZIJob job in _jobs)
			{
				yield return ScheduleAndWaitJob(job);
				if (!job.isSuccessful)
				{
					Fetch(new ZAnsSimple(false));
					yield break;
				}
			}

			Fetch(new ZAnsSimple(true));
		}

		protected override void DoForceFetch(ZAnsSimple forcedAns, ref ZIJob restoringJob)
		{
			StopAllCoroutines();
			foreach (ZIJob job in _jobs)
			{
				job.ForceFetch(forcedAns != null && forcedAns.isSuccessful);
			}
		}
	}
}
