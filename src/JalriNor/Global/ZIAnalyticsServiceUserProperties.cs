using System.Collections.Generic;

namespace JalriNor.Global
{
	/// <summary>
	/// An analytics service that receives who the player is: the user id and the user properties
	/// the providers report.
	/// </summary>
	public interface ZIAnalyticsServiceUserProperties
	{
		void TrackUserId(string userId);

		void TrackUserProperties(Dictionary<string, object> userProperties);
	}
}
