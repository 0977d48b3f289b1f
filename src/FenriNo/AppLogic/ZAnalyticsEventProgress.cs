namespace FenriNo.AppLogic
{
	/// <summary>
	/// Marks the analytics tracker of the player's level (the trackers taking it as T). The events they send,
	/// by the names the services receive:
	/// level_up
	/// </summary>
	public class ZAnalyticsEventProgress
	{
	}
}
