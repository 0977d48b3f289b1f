/*
 * Supplies the fixed storage key for each PvP settings type. Each method is tagged with the
 * settings type whose key it returns, and the args parameter is never read, so every call gives
 * the same string.
 */
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Pvp.Common.Settings
{
	/// <summary>
	/// The class attribute marks this class as a holder of key methods, and each method's attribute
	/// names the settings type it serves.
	/// </summary>
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey
	{
		/// <summary>
		/// Each key must stay unique among these methods, since a shared string would point two
		/// settings types at the same key.
		/// </summary>
		[ZAttSettingsKeyMethod(typeof(ZPvpRoomsTableSettings))]
		public static string GetKeyForPvpRoomsTable(object[] args = null)
		{
			return "pvp_rooms_table";
		}

        [ZAttSettingsKeyMethod(typeof(ZPvpFindRoomsSettings))]
		public static string GetKeyForPvpFindRooms(object[] args = null)
		{
			return "pvp_find_rooms";
		}

        [ZAttSettingsKeyMethod(typeof(ZPvpDifficultyTablesSettings))]
		public static string GetKeyForPvpDifficulties(object[] args = null)
		{
			return "pvp_difficulties";
		}

		[ZAttSettingsKeyMethod(typeof(ZPvpMonsterGradeTablesSettings))]
		public static string GetKeyForPvpMonsterGradeTable(object[] args = null)
		{
			return "pvp_monster_grades";
		}

		[ZAttSettingsKeyMethod(typeof(ZPvpGoldTablesSettings))]
		public static string GetKeyForPvpGoldTable(object[] args = null)
		{
			return "pvp_gold_tables";
		}

		[ZAttSettingsKeyMethod(typeof(ZPvpOrbTablesSettings))]
		public static string GetKeyForPvpOrbTable(object[] args = null)
		{
			return "pvp_orb_tables";
		}

		[ZAttSettingsKeyMethod(typeof(ZPvpMatchmakingSettings))]
		public static string GetKeyForPvpMatchmaking(object[] args = null)
		{
			return "pvp_matchmaking";
		}

		/// <summary>
		/// "pvp_opponent" is the per-level opponent table; "pvp_opponent_rooms",
		/// "pvp_opponent_skill" and "pvp_opponent_attacks" below are separate keys, not extensions
		/// of this one.
		/// </summary>
		[ZAttSettingsKeyMethod(typeof(ZPvpOpponentTableSettings))]
		public static string GetKeyForPvpOpponentTable(object[] args = null)
		{
			return "pvp_opponent";
		}

		[ZAttSettingsKeyMethod(typeof(ZPvpOpponentRoomsTableSettings))]
		public static string GetKeyForPvpOpponentRooms(object[] args = null)
		{
			return "pvp_opponent_rooms";
		}

		[ZAttSettingsKeyMethod(typeof(ZPvpOpponentSkillSettings))]
		public static string GetKeyForPvpOpponentSkill(object[] args = null)
		{
			return "pvp_opponent_skill";
		}

		[ZAttSettingsKeyMethod(typeof(ZPvpOpponentAttackTableSettings))]
		public static string GetKeyForPvpOpponentAttackTable(object[] args = null)
		{
			return "pvp_opponent_attacks";
		}
	}
}
