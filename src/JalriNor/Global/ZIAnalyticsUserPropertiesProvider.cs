using System.Collections.Generic;

namespace JalriNor.Global
{
	/// <summary>
	/// Reports a part of the player's state as analytics user properties. UpdateUserProperties
	/// reads the state; GetUserProperties gives what the last update read.
	/// </summary>
	public interface ZIAnalyticsUserPropertiesProvider
	{
		void UpdateUserProperties();

		Dictionary<string, object> GetUserProperties();
	}
}
