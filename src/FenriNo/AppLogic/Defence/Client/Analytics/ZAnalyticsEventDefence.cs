namespace FenriNo.AppLogic.Defence.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of the defence maps (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// defence_is_changed, defence_popup_opened, map_placed_in_unsealing_slot, map_sold,
	/// map_unseal_finish, map_unseal_start, offline_results, resource_earn, resource_spent,
	/// rival_attacked, screen_workshop_opened
	/// </summary>
	public class ZAnalyticsEventDefence
	{
	}
}
