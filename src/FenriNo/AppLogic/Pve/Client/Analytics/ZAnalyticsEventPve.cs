namespace FenriNo.AppLogic.Pve.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of PvE levels (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// pve_level_finished, pve_level_started
	/// </summary>
	public class ZAnalyticsEventPve
	{
	}
}
