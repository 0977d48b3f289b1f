/*
 * Holds twenty string identifiers for offer conditions on currencies, cooldowns, league, player
 * level, timed processes, maps and upgrades. Field names and their values do not always spell
 * alike, so search by value.
 */
namespace FenriNo.AppLogic.Offer.Common.Logic
{
    public static class ZOfferConditionIds
    {
        public const string lastNodeDelta = "last_node_delta";
        public const string gold = "gold";
        public const string gems = "gems";
        public const string offerCooldown = "offer_cooldown";
        public const string offerGroupCooldown = "offer_group_cooldown";
        public const string leaguePlace = "league_place";
        public const string playersLevel = "players_level";
        public const string keysAmmount = "keys_amount";
        /// <summary>
        /// The value here is chip_amount, singular, while keysAmmount and poewrupAmmount map to
        /// keys_amount and powerup_amount.
        /// </summary>
        public const string chipsAmmount = "chip_amount";
        public const string leagueTime = "league_time";
        public const string poewrupAmmount = "powerup_amount";
        public const string loginTimes = "login_times";
        public const string process = "process";
        public const string mapsInDefence = "maps_in_defence";
        public const string shieldDuration = "shield_duration";
        /// <summary>
        /// The word order differs here: the value is sealed_map_amount.
        /// </summary>
        public const string mapsAmountSealed = "sealed_map_amount";
        public const string anyPowerupAmount = "any_powerup_amount";
        public const string monsterUpgradesAvailable = "monster_upgrades_available";
        public const string heroUpgradesAvailable = "hero_upgrades_available";
        public const string playersLevelModule = "players_level_module";
    }
}
