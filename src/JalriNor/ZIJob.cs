using System;

namespace JalriNor
{
	/// <summary>
	/// A unit of work that runs once: scheduled, executing, then fetched with an answer.
	/// </summary>
	public interface ZIJob
	{
		/// <summary>
		/// Raised once, when the job is fetched, normally or by force.
		/// </summary>
		event Action<ZIJob> eventFetch;

		bool isExecuting { get; }

		bool isFetched { get; }

		/// <summary>
		/// Whether the answer the job was fetched with reports success; false before that.
		/// </summary>
		bool isSuccessful { get; }

		void Schedule(ZIJob parentJob = null, ZJobContainer container = null);

		/// <summary>
		/// Ends an executing job at once with an answer made from ansCode.
		/// </summary>
		void ForceFetch(bool ansCode);
	}
}
