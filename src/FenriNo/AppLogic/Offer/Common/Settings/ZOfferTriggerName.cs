using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
	/// <summary>
	/// Names of game moments that can trigger an offer; the string values themselves are what gets
	/// matched, so renaming one changes which trigger fires.
	/// </summary>
	public static class ZOfferTriggerName 
	{
		public const string lobby = "lobby_opened";   // lobby
		public const string ritualStart = "ritual_start";
		public const string screenLeague = "league_screen";
		/// <summary>
		/// Only triggers once at least one full destruction has happened.
		/// </summary>
		public const string defenceMapDestroyed = "defence_map_destroyed"; // all non-hero defences were destroyed - happened at least once
		public const string noAvailablePowerup = "no_available_powerup_activated"; //"no_available_powerup_activated" - happens after each powerup was activated and there are no more powerups available
		public const string lobbyAfterDefenceUpgrade = "lobby_screen_after_defence_upgrade_screen";
		public const string lobbyAfterHeroUpgrade = "lobby_screen_after_hero_upgrade_screen";
		public const string lobbyAfterLeagues = "lobby_screen_after_leagues_screen";
		public const string boughtAnyPowerup = "bought_any_powerup"; // A powerup was successfully bought from the shop
		public const string doorKeysSpent = "door_keys_spent"; // Spent keys on a door
		public const string outOfGems = "out_of_gems"; // Player doesn't have enough gems to proceed with an action
		public const string pveMapScreen = "pve_map_screen"; // PvE Map screen was shown 
		public const string ritualScreen = "ritual_screen"; // A screen shown after spending a door key
		public const string defenceScreen = "defence_screen_opened"; // Defence was opened
		/// <summary>
		/// Fires on every level-up, so it can trigger more than once per session.
		/// </summary>
		public const string levelUpShowed = "level_up_showed"; //"level_up_showed" - Happens each time the player levels up in a non-hero defence
	} // end of class ZOfferTriggerName
} // end of namespace
