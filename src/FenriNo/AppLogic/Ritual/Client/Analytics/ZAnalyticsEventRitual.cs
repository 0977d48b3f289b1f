namespace FenriNo.AppLogic.Ritual.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of rituals (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// merge_cancelled, merge_continued, merge_finished, merge_interrupted, merge_started
	/// </summary>
	public class ZAnalyticsEventRitual
	{
	}
}
