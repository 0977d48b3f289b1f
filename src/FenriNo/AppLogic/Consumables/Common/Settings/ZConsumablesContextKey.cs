/*
 * Groups string constants into static classes: keys for a string-keyed context, plus gem and gold
 * destinations, gold sources, and key destinations and sources. Being const, each value is copied
 * into any assembly that uses it at compile time, so changing one means rebuilding those callers.
 */
namespace FenriNo.AppLogic.Consumables.Common.Settings {

    /// <summary>
    /// Holds twelve keys; each value is a lowercase snake_case string.
    /// </summary>
    public static class ZConsumablesContextKey {
        public const string productAlias = "product_alias";
        public const string upgrade = "upgrade";
        /// <summary>
        /// The constant's name and its string differ: the value is map_rarity, without the defence
        /// prefix.
        /// </summary>
        public const string defenceMapRarity = "map_rarity";
        public const string slot = "slot";
        public const string chest = "chest";
        public const string gold = "gold";
        public const string powerUp = "power_up";
        public const string level = "level";
        public const string missionIndex = "mission_index";
        public const string missionId = "mission_id";
        public const string doorIndex = "door_index";
        public const string shopItem = "shop_item";
    }
    
    public static class ZConsumablesGemsDestination {
        /// <summary>
        /// The same dhud string is also used by the gold and keys destination classes, so the
        /// string alone does not show which class it came from.
        /// </summary>
        public const string dhud = "dhud";
        public const string speedUpUpgrade = "speed_up_upgrade";
        public const string speedUpDefenceMapUnsealing = "speed_up_defence_map_unsealing";
        public const string speedUpChestUnlocking = "speed_up_chest_unlocking";
        public const string speedUpRitual = "speed_up_ritual";
        public const string unlockDefenceSlot = "unlock_defence_slot";
        public const string unlockOrbSlot = "unlock_orb_slot";
        public const string buyChest = "buy_chest";
        public const string buyGold = "buy_gold";
        public const string buyPowerUp = "buy_power_up";
        public const string buyKey = "buy_key";
        public const string buyChip = "buy_chip";
        public const string buyDefenceMap = "buy_defence_map";
        public const string buyShield = "buy_shield";
        public const string respin = "respin";
    }

    public static class ZConsumablesGoldDestination {
        public const string dhud = "dhud";
        public const string defenceResult = "defence_result";
        public const string defenceMapUnsealing = "defence_map_unsealing";
        public const string skipOpponent = "skip_opponent";
        public const string upgrade = "upgrade";
    }

    public static class ZConsumablesGoldSource {
        public const string goldGenerator = "gold_generator";
        /// <summary>
        /// Same buy_for_gems string as ZConsumablesKeysSource.buyForGems; only the enclosing class
        /// tells gold and keys purchases apart.
        /// </summary>
        public const string buyForGems = "buy_for_gems";
    }

    public static class ZConsumablesKeysDestination {
        public const string dhud = "dhud";
        public const string pvp = "pvp";
        public const string pve = "pve";
    }

    public static class ZConsumablesKeysSource {
        public const string time = "time";
        public const string watchAds = "watch_ads";
        public const string buyForGems = "buy_for_gems";
    }

}
