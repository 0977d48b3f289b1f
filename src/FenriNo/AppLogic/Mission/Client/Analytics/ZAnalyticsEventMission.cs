namespace FenriNo.AppLogic.Mission.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of missions (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// mission_completed, mission_help_activated, mission_received, missions_opened
	/// </summary>
	public class ZAnalyticsEventMission
	{
	}
}
