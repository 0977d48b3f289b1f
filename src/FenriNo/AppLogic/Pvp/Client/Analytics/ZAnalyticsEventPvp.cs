namespace FenriNo.AppLogic.Pvp.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of PvP games (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// pvp_level_finished, pvp_level_started, retrieve_level_finished, retrieve_level_started,
	/// revenge_level_finished, revenge_level_started
	/// </summary>
	public class ZAnalyticsEventPvp
	{
	}
}
