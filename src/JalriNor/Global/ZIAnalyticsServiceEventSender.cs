using System.Collections.Generic;

namespace JalriNor.Global
{
	/// <summary>
	/// An analytics service that receives events: a name and its parameters (null when the event
	/// has none).
	/// </summary>
	public interface ZIAnalyticsServiceEventSender
	{
		void TrackEvent(string eventName, Dictionary<string, object> eventParams);
	}
}
