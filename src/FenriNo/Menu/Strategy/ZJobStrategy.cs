using System;
using JalriNor;

namespace FenriNo.Menu.Strategy
{
	/// <summary>
	/// Which job to run when: a condition and the maker of the job.
	/// </summary>
	public class ZJobStrategy
	{
		private Func<ZIJob> _createJob;

		public ZCondition condition { get; private set; }

		public ZJobStrategy(ZCondition condition, Func<ZIJob> createJob)
		{
			this.condition = condition;
			_createJob = createJob;
		}

		public ZIJob CreateJob()
		{
			return _createJob();
		}
	}
}
