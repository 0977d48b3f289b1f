/*
 * String constants naming the points where offers can be triggered. Several field names differ
 * from their values: lobby holds lobby_opened and screenLeague holds league_screen. Data must use
 * the values, not the field names.
 */
namespace FenriNo.AppLogic.Offer.Common.Settings
{
	public static class ZOfferTriggerName
	{
		public const string lobby = "lobby_opened";
		public const string ritualStart = "ritual_start";
		public const string screenLeague = "league_screen";
		public const string defenceMapDestroyed = "defence_map_destroyed";
		public const string noAvailablePowerup = "no_available_powerup_activated";
		public const string lobbyAfterDefenceUpgrade = "lobby_screen_after_defence_upgrade_screen";
		public const string lobbyAfterHeroUpgrade = "lobby_screen_after_hero_upgrade_screen";
		public const string lobbyAfterLeagues = "lobby_screen_after_leagues_screen";
	}
}
