namespace FenriNo.AppLogic.Ad.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of rewarded videos (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// video_ad_watched
	/// </summary>
	public class ZAnalyticsEventAd
	{
	}
}
