namespace FenriNo.AppLogic.Help.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of help (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// help_opened
	/// </summary>
	public class ZAnalyticsEventHelp
	{
	}
}
