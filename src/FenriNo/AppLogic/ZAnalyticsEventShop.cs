namespace FenriNo.AppLogic
{
	/// <summary>
	/// Marks the analytics tracker of the shop and purchases (the trackers taking it as T). The events they send,
	/// by the names the services receive:
	/// epic_chest_purchased, gems_spent, mystic_chest_purchased, store_button_clicked, store_opened,
	/// store_purchase, store_tab_clicked
	/// </summary>
	public class ZAnalyticsEventShop
	{
	}
}
