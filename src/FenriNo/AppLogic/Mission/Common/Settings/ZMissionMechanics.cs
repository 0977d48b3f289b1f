/*
 * String constants for mission mechanics ids and their parameter names. Except for missions, each
 * parameter name here matches a key the settings converter uses to pick a value converter.
 */
namespace FenriNo.AppLogic.Mission.Common.Settings
{
	/// <summary>
	/// Identifiers of mission mechanics, written in lower snake case.
	/// </summary>
	public class ZMissionMechanics
	{
		public const string stealStones = "steal_stones";
		public const string getGeneratorStones = "get_generator_stones";
		public const string stealStonePower = "steal_stone_power";
		public const string getStars = "get_stars";
		public const string finishRitual = "finish_ritual";
		public const string reachLevel = "reach_level";
		public const string stealGold = "steal_gold";
		public const string getGoldFromMine = "get_gold_from_mine";
		public const string winLeague = "win_league";
		public const string reachTotalStonePower = "reach_total_stone_power";
		public const string killMonster = "kill_monster";
		public const string upgradeObject = "upgrade_object";
		public const string unsealDefenceMap = "unseal_defence_map";
		public const string openChest = "open_chest";
		public const string attackOpponent = "attack_opponent";
		public const string revenge = "revenge";
		public const string retrive = "retrive";
		public const string completePveLevel = "complete_pve_level";
		public const string meltStonePower = "melt_stone_power";
		public const string completeMissions = "complete_missions";
	}


	/// <summary>
	/// Parameter names for mechanicsParams dictionaries. The converter makes count, to, stone_power
	/// and defence_map_rarity ints, chest_type, monster_name and upgrade_name strings, and
	/// league_name a league type; values for missions stay as parsed.
	/// </summary>
	public class ZMissionMechanicsParam
	{
		public const string count = "count";
		public const string leagueName = "league_name";
		public const string monsterName = "monster_name";
		public const string upgradeName = "upgrade_name";
		public const string defenceMapRarity = "defence_map_rarity";
		public const string chestType = "chest_type";
		public const string stonePower = "stone_power";
		public const string to = "to";
		public const string missions = "missions";
	}
}
