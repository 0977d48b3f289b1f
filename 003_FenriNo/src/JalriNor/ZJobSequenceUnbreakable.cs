using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JalriNor
{
	/// <summary>
	/// Runs all its jobs one after another, whatever each answers. It succeeds when every job has
	/// succeeded.
	/// </summary>
	public class ZJobSequenceUnbreakable : ZJobSimple<ZAnsSimple>
	{
		private List<ZIJob> _jobs;

		public ZJobSequenceUnbreakable(params ZIJob[] jobs)
			: this((IEnumerable<ZIJob>) jobs)
		{
		}

		public ZJobSequenceUnbreakable(IEnumerable<ZIJob> jobs)
		{
			_jobs = jobs.Where(x => x != null).ToList();
		}

		protected override IEnumerator CoExecute()
		{
			bool allSuccessful = true;
			foreach (ZIJob job in _jobs)
			{
				yield return ScheduleAndWaitJob(job);
				allSuccessful &= job.isSuccessful;
			}

			Fetch(new ZAnsSimple(allSuccessful));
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
