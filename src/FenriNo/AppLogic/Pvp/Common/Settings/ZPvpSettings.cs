/*
 * Serializable containers for PvP configuration, filled by the PvP JSON convertor. They cover
 * opponent attacks, room object probabilities, skill factors, difficulty mappings, room search
 * weights, gold and orb ranges, matchmaking and monster grades. Constructors pre-create their
 * collections so the convertor can write into them by key. Most tables are keyed by an int level
 * or table number.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Pvp.Common.Settings
{
	/// <summary>
	/// One row of the opponent attack table. The convertor builds period from minutes and reads
	/// maxLimit from attacks_limit.
	/// </summary>
	[Serializable]
	public class ZPvpOpponentAttackSettings
	{
		public int userLevel;
		public TimeSpan period;
		public float probability;
		public int maxLimit;
	}
    
	[Serializable]
	public class ZPvpOpponentAttackTableSettings
	{
		public List<ZPvpOpponentAttackSettings> attacksSettings;

		public ZPvpOpponentAttackTableSettings()
		{
			attacksSettings = new List<ZPvpOpponentAttackSettings>();
		}
	}
    
	[Serializable]
	public class ZPvpOpponentRoomSettings
	{
		public int roomLevel;
		public Dictionary<string, float> objectsProbabilities;

		public ZPvpOpponentRoomSettings()
		{
			objectsProbabilities = new Dictionary<string, float>();
		}
	}

	[Serializable]
	public class ZPvpOpponentRoomsTableItemSettings
	{
		public ZRange<int> roomsRange;
		public ZPvpOpponentRoomSettings attackSettings;
	}
	
	[Serializable]
	public class ZPvpOpponentSkillSettings
	{
		public Dictionary<int, float> levels;
		
		public ZPvpOpponentSkillSettings()
		{
			// Starts with level 0 mapped to 0, so a lookup for 0 succeeds even when the data lists
			// nothing.
			levels = new Dictionary<int, float> {{0, 0.0f}};
		}
	}

	/// <summary>
	/// Each dictionary maps a difficulty level to the table number read from monsters_table,
	/// gold_table or orb_table.
	/// </summary>
	[Serializable]
	public class ZPvpDifficultySettings
	{
		public Dictionary<int, int> monstersTable;
		public Dictionary<int, int> goldTable;
		public Dictionary<int, int> orbTable;
		
		public ZPvpDifficultySettings()
		{
			monstersTable = new Dictionary<int, int>();
			goldTable = new Dictionary<int, int>();
			orbTable = new Dictionary<int, int>();
		}
	}

	[Serializable]
	public class ZPvpDifficultyTablesSettings
	{
		/// <summary>
		/// The outer key is a table id string, the same value
		/// ZPvpRoomsTableItemSettings.difficultyTable holds. The inner key is a difficulty level.
		/// </summary>
		public Dictionary<string, Dictionary<int, ZPvpDifficultySettings>> difficulties;

		public ZPvpDifficultyTablesSettings()
		{
			difficulties = new Dictionary<string, Dictionary<int, ZPvpDifficultySettings>>();
		}
	}

	[Serializable]
	public class ZPvpFindRoomsSettings
	{
		public Dictionary<int, List<ZPvpRoomsRangeSettings>> tables;

		public ZPvpFindRoomsSettings()
		{
			tables = new Dictionary<int, List<ZPvpRoomsRangeSettings>>();
		}
	}

	[Serializable]
	public class ZPvpGoldTablesSettings
	{
		public Dictionary<int, List<ZWeightValue<ZRange<int>>>> tables;

		public ZPvpGoldTablesSettings()
		{
			tables = new Dictionary<int, List<ZWeightValue<ZRange<int>>>>();
		}
	}

	[Serializable]
	public class ZPvpMatchmakingSettings
	{
		public Dictionary<int, float> levelsTable;

		public ZPvpMatchmakingSettings()
		{
			levelsTable = new Dictionary<int, float>();
		}
	}

	[Serializable]
	public class ZPvpMonsterGradeTablesSettings
	{
		public Dictionary<int, Dictionary<int, float>> tables;

		public ZPvpMonsterGradeTablesSettings()
		{
			tables = new Dictionary<int, Dictionary<int, float>>();
		}
	}

	public class ZPvpOpponentSettings
	{
		public int level;
		public ZRange<int> powerRange;
	}

	[Serializable]
	public class ZPvpOrbTablesSettings
	{
		public Dictionary<int, List<ZWeightValue<ZRange<int>>>> tables;

		public ZPvpOrbTablesSettings()
		{
			tables = new Dictionary<int, List<ZWeightValue<ZRange<int>>>>();
		}
	}

	[Serializable]
	public class ZPvpRoomsRangeSettings
	{
		public ZRange<int> rooms;
		public int skin;
		public float weight;
		public Dictionary<int, float> difficulties;

		public ZPvpRoomsRangeSettings()
		{
			difficulties = new Dictionary<int, float>();
		}

		/// <summary>
		/// Combines rooms, skin and difficulties using the multiplier 397, inside unchecked so
		/// overflow wraps; weight is left out. difficulties contributes Dictionary's
		/// reference-based hash, so two instances with equal contents normally hash differently.
		/// Example: rooms and difficulties null, skin 2: (0*397)^2 = 2, then (2*397)^0 = 794.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = rooms != null ? rooms.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ skin;
				hashCode = (hashCode * 397) ^ (difficulties != null ? difficulties.GetHashCode() : 0);
				return hashCode;
			}
		}
	}

	[Serializable]
	public class ZPvpRoomsTableItemSettings
	{
		public ZRange<int> roomsRange;
		public string difficultyTable;
		public int defenceMapRarity;
	}
}
