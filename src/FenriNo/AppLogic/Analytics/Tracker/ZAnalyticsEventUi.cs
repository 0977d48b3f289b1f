namespace FenriNo.AppLogic.Analytics.Tracker
{
	/// <summary>
	/// Marks the analytics tracker of screens, popups and buttons (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// battle_button_pressed, break_in_back_button_pressed, defence_back_button_pressed,
	/// defence_screen_close_button_pressed, defence_screen_retreive_button_pressed,
	/// defence_screen_revenge_button_pressed, dungeon_enterance_button_pressed,
	/// dungeon_upgrade_finished_popup_shown, hint_shown, inactivity_popup_game_reloaded,
	/// inactivity_popup_shown, internet_connection_lost_popup_shown,
	/// king_upgrade_finished_popup_shown, not_enough_boost_purchased, pvp_button_pressed,
	/// result_screen_ok_button_pressed, search_opponent_back_button_pressed,
	/// shop_close_button_pressed, skip_button_pressed, test_dungeon_button_pressed; and the screen, frame and popup events of the
	/// tracker's own tables (lobby_screen_opened, store_screen_opened, loading_starts ...)
	/// </summary>
	public class ZAnalyticsEventUi
	{
	}
}
