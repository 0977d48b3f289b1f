namespace FenriNo.AppLogic.Upgrade.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of upgrades (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// dungeon_upgrade_finished, dungeon_upgrade_started, guardians_upgrade_finished,
	/// guardians_upgrade_started, screen_dungeon_upgrade_opened, screen_guardians_upgrade_opened
	/// </summary>
	public class ZAnalyticsEventUpgrade
	{
	}
}
