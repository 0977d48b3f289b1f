namespace JalriNor.Global
{
	/// <summary>
	/// An analytics service: the analytics manager initialises it once, before it sends anything
	/// to it. serviceKey names the service in the analytics list and in the log.
	/// </summary>
	public interface ZIAnalyticsServiceInitialize
	{
		string serviceKey { get; }

		void Initialize();
	}
}
