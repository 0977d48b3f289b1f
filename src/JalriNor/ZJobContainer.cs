using System.Collections.Generic;

namespace JalriNor
{
	/// <summary>
	/// Holds the jobs scheduled into it while they execute, so they can be ended together.
	/// </summary>
	public class ZJobContainer
	{
		private List<ZIJob> _jobs = new List<ZIJob>();

		public void Add(ZIJob job)
		{
			if (!_jobs.Contains(job))
			{
				_jobs.Add(job);
				job.eventFetch += OnJobFetched;
			}
		}

		/// <summary>
		/// Force-fetches every job still executing, in the order they were added.
		/// </summary>
		public void ForceFetchAll(bool ansCode)
		{
			foreach (ZIJob job in _jobs.ToArray())
			{
				if (job.isExecuting)
				{
					job.ForceFetch(ansCode);
				}
			}
		}

		private void OnJobFetched(ZIJob job)
		{
			job.eventFetch -= OnJobFetched;
			_jobs.Remove(job);
		}
	}
}
