namespace FenriNo.AppLogic.Analytics.Tracker
{
	/// <summary>
	/// Marks the analytics tracker of leagues (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// league_demotion, league_finished, league_place_changed, league_promotion
	/// </summary>
	public class ZAnalyticsEventLeagues
	{
	}
}
