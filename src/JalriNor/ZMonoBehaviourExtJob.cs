using System.Collections;
using UnityEngine;

namespace JalriNor
{
	/// <summary>
	/// Lets a component schedule a job and wait for it in a coroutine.
	/// </summary>
	public static class ZMonoBehaviourExtJob
	{
		/// <summary>
		/// Schedules job at once and returns what to yield until it is fetched. Not yielding the
		/// result still runs the job.
		/// </summary>
		public static IEnumerator ScheduleAndWaitJob(this MonoBehaviour script, ZIJob job, ZIJob parentJob = null, ZJobContainer container = null)
		{
			return ScheduleAndWait(job, parentJob, container);
		}

		internal static IEnumerator ScheduleAndWait(ZIJob job, ZIJob parentJob, ZJobContainer container)
		{
			job.Schedule(parentJob, container);
			return CoWaitFetched(job);
		}

		private static IEnumerator CoWaitFetched(ZIJob job)
		{
			while (!job.isFetched)
			{
				yield return null;
			}
		}
	}
}
