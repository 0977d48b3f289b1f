/*
 * Maps room-object settings types to string names. The static constructor stores each settings
 * type's full name in its own public static string field and builds a small table of short keys
 * for the monster types. It then reflects over its own public static string fields to build a
 * reverse map from full name to field name. GetFieldnameByType reads that reverse map;
 * GetTypeByKey and GetKeyByType translate between short keys and full type names and return
 * String.Empty when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace FenriNo.Settings.Gameplay.Dungeon
{
	/// <summary>
	/// Типы настроек <see cref="FenriNo.Settings.Dungeon.ZRoomObjectBaseSettings"/>.
	/// </summary>
	public static class ZRoomObjectTypes
	{
#region Safety
		/// <summary>
		/// Full type name to the name of the field holding it; for example, the full name of
		/// ZDecorationBoxSettings maps to "decorationBox". It is filled at the end of the static
		/// constructor.
		/// </summary>
		private static Dictionary<String, String>	_fieldNames;
		/// <summary>
		/// Short config keys to settings types. Only the five monster types listed in the static
		/// constructor have keys, so every other type gives an empty key.
		/// </summary>
		private static Dictionary<String, Type>		_keyToTypesAccordance;
#endregion

		/// <summary>
		/// Each public static string below holds a full type name set by the static constructor,
		/// and its field name becomes a value in _fieldNames.
		/// </summary>
		public static String decorationBox;
		public static String decorationBrain;
		public static String decorationBrokenPipe;
		public static String decorationBush;
		public static String decorationCage;
		public static String decorationCandle;
		public static String decorationChair;
		public static String decorationFlag;
		public static String decorationFlycatcher;
		public static String decorationFountain;
		public static String decorationMonument;
		public static String decorationPipe;
		public static String decorationPlant;
		public static String decorationRackArms;
		public static String decorationSewage;
		public static String decorationSkullCage;
		public static String decorationTableBook;
		public static String decorationTable;
		public static String decorationWall;

		public static String monsterOctopus;
		public static String monsterOrk;
		public static String monsterPoisonSlime;
		public static String monsterSlime;
		public static String monsterVader;

		public static String obstacleBarrel;
		public static String obstacleBulb;
		public static String obstacleChest;
		public static String obstacleExit;
		public static String obstacleFireBallCanon;
		public static String obstacleFireBall;
		public static String obstacleFireTrap;
		public static String obstacleMap;
		public static String obstaclePoison;
		public static String obstacleThornTrap;
		public static String obstacleVase;

		public static String portal;
        public static string hero;

        /// <summary>
        /// This runs once, before the class is first used. The order matters: every string field
        /// must be assigned before the reflection pass, or GetValue returns null and Dictionary.Add
        /// throws on the null key, failing the type initializer.
        /// </summary>
        static ZRoomObjectTypes ()
		{
			_keyToTypesAccordance = new Dictionary<String, Type>
			{
				{"slime", typeof(FenriNo.Settings.Dungeon.ZMonsterSlimeSettings)},
				{"ork", typeof(FenriNo.Settings.Dungeon.ZMonsterOrkSettings)},
				{"vader", typeof(FenriNo.Settings.Dungeon.ZMonsterVaderSettings)},
				{"poison_slime", typeof(FenriNo.Settings.Dungeon.ZMonsterPoisonSlimeSettings)},
				{"octopus", typeof(FenriNo.Settings.Dungeon.ZMonsterOctopusSettings)}
			};

			decorationBox			= typeof(FenriNo.Settings.Dungeon.ZDecorationBoxSettings).FullName;
			decorationBrain			= typeof(FenriNo.Settings.Dungeon.ZDecorationBrainSettings).FullName;
			decorationBrokenPipe	= typeof(FenriNo.Settings.Dungeon.ZDecorationBrokenPipeSettings).FullName;
			decorationBush			= typeof(FenriNo.Settings.Dungeon.ZDecorationBushSettings).FullName;
			decorationCage			= typeof(FenriNo.Settings.Dungeon.ZDecorationCageSettings).FullName;
			decorationCandle		= typeof(FenriNo.Settings.Dungeon.ZDecorationCandleSettings).FullName;
			decorationChair			= typeof(FenriNo.Settings.Dungeon.ZDecorationChairSettings).FullName;
			decorationFlag			= typeof(FenriNo.Settings.Dungeon.ZDecorationFlagSettings).FullName;
			decorationFlycatcher	= typeof(FenriNo.Settings.Dungeon.ZDecorationFlycatcherSettings).FullName;
			decorationFountain		= typeof(FenriNo.Settings.Dungeon.ZDecorationFountainSettings).FullName;
			decorationMonument		= typeof(FenriNo.Settings.Dungeon.ZDecorationMonumentSettings).FullName;
			decorationPipe			= typeof(FenriNo.Settings.Dungeon.ZDecorationPipeSettings).FullName;
			decorationPlant			= typeof(FenriNo.Settings.Dungeon.ZDecorationPlantSettings).FullName;
			decorationRackArms		= typeof(FenriNo.Settings.Dungeon.ZDecorationRackArmsSettings).FullName;
			decorationSewage		= typeof(FenriNo.Settings.Dungeon.ZDecorationSewageSettings).FullName;
			decorationSkullCage		= typeof(FenriNo.Settings.Dungeon.ZDecorationSkullCageSettings).FullName;
			decorationTableBook		= typeof(FenriNo.Settings.Dungeon.ZDecorationTableBookSettings).FullName;
			decorationTable			= typeof(FenriNo.Settings.Dungeon.ZDecorationTableSettings).FullName;
			decorationWall			= typeof(FenriNo.Settings.Dungeon.ZDecorationWallSettings).FullName;

			monsterOctopus		= typeof(FenriNo.Settings.Dungeon.ZMonsterOctopusSettings).FullName;
			monsterOrk			= typeof(FenriNo.Settings.Dungeon.ZMonsterOrkSettings).FullName;
			monsterPoisonSlime	= typeof(FenriNo.Settings.Dungeon.ZMonsterPoisonSlimeSettings).FullName;
			monsterSlime		= typeof(FenriNo.Settings.Dungeon.ZMonsterSlimeSettings).FullName;
			monsterVader		= typeof(FenriNo.Settings.Dungeon.ZMonsterVaderSettings).FullName;

			obstacleBarrel			= typeof(FenriNo.Settings.Dungeon.ZObstacleBarrelSettings).FullName;
			obstacleBulb			= typeof(FenriNo.Settings.Dungeon.ZObstacleBulbSettings).FullName;
			obstacleChest			= typeof(FenriNo.Settings.Dungeon.ZObstacleChestSettings).FullName;
			obstacleExit			= typeof(FenriNo.Settings.Dungeon.ZObstacleExitSettings).FullName;
			obstacleFireBallCanon	= typeof(FenriNo.Settings.Dungeon.ZObstacleFireBallCanonSettings).FullName;
			obstacleFireBall		= typeof(FenriNo.Settings.Dungeon.ZObstacleFireBallSettings).FullName;
			obstacleFireTrap		= typeof(FenriNo.Settings.Dungeon.ZObstacleFireTrapSettings).FullName;
			obstacleMap				= typeof(FenriNo.Settings.Dungeon.ZObstacleMapSettings).FullName;
			obstaclePoison			= typeof(FenriNo.Settings.Dungeon.ZObstaclePoisonSettings).FullName;
			obstacleThornTrap		= typeof(FenriNo.Settings.Dungeon.ZObstacleThornTrapSettings).FullName;
			obstacleVase			= typeof(FenriNo.Settings.Dungeon.ZObstacleVaseSettings).FullName;

			portal = typeof(FenriNo.Settings.Dungeon.ZPortalSettings).FullName;

            hero = typeof(FenriNo.Settings.Hero.ZHeroSettings).FullName;
            
			_fieldNames = new Dictionary<String, String> ();

			// BindingFlags.Public skips the two private dictionaries; the type check below skips
			// any public static field that is not a string.
			var fields = typeof(ZRoomObjectTypes).GetFields (BindingFlags.Public | BindingFlags.Static);

			foreach (var field in fields)
			{
				if (field.FieldType != typeof(String))
					continue;

				var typeString	= (String) field.GetValue (null);

				// Add throws if two fields hold the same full name. A throw here fails the type
				// initializer, and after that any use of the class throws
				// TypeInitializationException.
				_fieldNames.Add (typeString, field.Name);
			}
		}


		/// <summary>
		/// The indexer throws KeyNotFoundException for a name that none of the fields holds, unlike
		/// the key lookups below, which fall back to an empty string.
		/// </summary>
		public static String GetFieldnameByType (String typeFullName)
		{
			return _fieldNames[typeFullName];
		}

		/// <summary>
		/// For example, "poison_slime" gives the full name of ZMonsterPoisonSlimeSettings, and an
		/// unknown key such as "barrel" gives String.Empty.
		/// </summary>
		public static String GetTypeByKey (String key)
		{
			var typeName = String.Empty;

			if (_keyToTypesAccordance.ContainsKey (key))
			{
				typeName = _keyToTypesAccordance[key].FullName;
			}

			return typeName;
		}

		public static String GetKeyByType (Type type)
		{
			return GetKeyByType (type.FullName);
		}

		/// <summary>
		/// The table is searched by comparing full names, once by Any and once by First. A type
		/// without a key, such as any decoration, returns String.Empty.
		/// </summary>
		public static String GetKeyByType (String typeFullName)
		{
			var key = String.Empty;

			if (_keyToTypesAccordance.Any (x => x.Value.FullName == typeFullName))
			{
				key = _keyToTypesAccordance.First (x => x.Value.FullName == typeFullName).Key;
			}

			return key;
		}
    }
}
