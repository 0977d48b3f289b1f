/*
 * String constants that label consumable transactions: keys for context entries, and the places
 * where gems, gold and keys are spent or come from. Values repeat between classes, for example
 * dhud in all three destination classes and buy_for_gems in both source classes. A value on its
 * own therefore does not show which class it came from; the consumable type has to be known
 * separately.
 */
namespace FenriNo.AppLogic.Consumables.Common.Settings
{
	/// <summary>
	/// Keys for context entries attached to a transaction. Some field names differ from their
	/// values, as defenceMapRarity holds map_rarity.
	/// </summary>
	public static class ZConsumablesContextKey
	{
		public const string productAlias = "product_alias";
		public const string upgrade = "upgrade";
		public const string defenceMapRarity = "map_rarity";
		public const string slot = "slot";
		public const string chest = "chest";
		public const string gold = "gold";
		public const string powerUp = "power_up";
		public const string level = "level";
		public const string missionIndex = "mission_index";
		public const string missionId = "mission_id";
		public const string doorIndex = "door_index";
	}

	/// <summary>
	/// Places gems are spent, mostly on speed-ups, unlocks and purchases.
	/// </summary>
	public static class ZConsumablesGemsDestination
	{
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
		public const string respin = "respin";
	}

	/// <summary>
	/// Places gold is spent or shown.
	/// </summary>
	public static class ZConsumablesGoldDestination
	{
		public const string dhud = "dhud";
		public const string defenceResult = "defence_result";
		public const string defenceMapUnsealing = "defence_map_unsealing";
		public const string skipOpponent = "skip_opponent";
		public const string upgrade = "upgrade";
	}

	public static class ZConsumablesGoldSource
	{
		public const string buyForGems = "buy_for_gems";
		public const string goldGenerator = "gold_generator";
	}

	/// <summary>
	/// Places keys go. The next class lists the ways keys are obtained.
	/// </summary>
	public static class ZConsumablesKeysDestination
	{
		public const string dhud = "dhud";
		public const string door = "door";
	}

	public static class ZConsumablesKeysSource
	{
		public const string time = "time";
		public const string watchAds = "watch_ads";
		public const string buyForGems = "buy_for_gems";
	}
}
