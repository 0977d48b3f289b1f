namespace FenriNo.AppLogic.Consumables.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of resources earned and spent (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// resource_earn, resource_spent
	/// </summary>
	public class ZAnalyticsEventResources
	{
	}
}
