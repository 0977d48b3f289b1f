namespace FenriNo.AppLogic.Analytics.Tracker
{
	/// <summary>
	/// Marks the analytics tracker of a dungeon run (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// game_started, player_exit, pve_player_dies, pvp_blizzard_activated, pvp_first_room_completed,
	/// pvp_hammer_activated, pvp_hammer_deactivated, pvp_hammer_used, pvp_player_dies,
	/// pvp_player_entered_portal, pvp_player_hit_safe, pvp_second_room_completed
	/// </summary>
	public class ZAnalyticsEventGameplay
	{
	}
}
