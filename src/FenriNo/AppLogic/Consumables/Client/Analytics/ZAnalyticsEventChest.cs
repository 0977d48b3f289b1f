namespace FenriNo.AppLogic.Consumables.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of chests (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// chest_opened, chest_received, chest_unlock_finished, chest_unlock_started
	/// </summary>
	public class ZAnalyticsEventChest
	{
	}
}
