/*
 * Maps room-object settings classes to strings. Each public static string field holds one class's
 * full type name; the static constructor builds a reverse lookup from each such value to the name
 * of its field; and a key table links short keys to the five monster classes. Lookups by key or by
 * type return an empty string when nothing matches, while GetFieldnameByType throws on an unknown
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Gameplay.Dungeon
{
    public static class ZRoomObjectTypes
    {
        /// <summary>
        /// Filled by the static constructor with each full type name and the field that holds it;
        /// for example, the ZMonsterOrkSettings full name maps to "monsterOrk".
        /// </summary>
        static Dictionary<string, string> _fieldNames;
        /// <summary>
        /// Only these five monster classes have keys, so GetKeyByType returns an empty string for
        /// every decoration, obstacle, portal or hero name.
        /// </summary>
        static Dictionary<string, Type> _keyToTypesAccordance = new Dictionary<string, Type>
        {
            {"slime",typeof(ZMonsterSlimeSettings)},
            {"ork",typeof(ZMonsterOrkSettings)},
            {"vader",typeof(ZMonsterVaderSettings)},
            {"poison_slime",typeof(ZMonsterPoisonSlimeSettings)},
            {"octopus",typeof(ZMonsterOctopusSettings)},
        };

        // type strings
        public static string decorationBox = typeof(ZDecorationBoxSettings).FullName;
        public static string decorationBrain = typeof(ZDecorationBrainSettings).FullName;
        public static string decorationBrokenPipe = typeof(ZDecorationBrokenPipeSettings).FullName;
        public static string decorationBush = typeof(ZDecorationBushSettings).FullName;
        public static string decorationCage = typeof(ZDecorationCageSettings).FullName;
        public static string decorationCandle = typeof(ZDecorationCandleSettings).FullName;
        public static string decorationChair = typeof(ZDecorationChairSettings).FullName;
        public static string decorationFlag = typeof(ZDecorationFlagSettings).FullName;
        public static string decorationFlycatcher = typeof(ZDecorationFlycatcherSettings).FullName;
        public static string decorationFountain = typeof(ZDecorationFountainSettings).FullName;
        public static string decorationMonument = typeof(ZDecorationMonumentSettings).FullName;
        public static string decorationPipe = typeof(ZDecorationPipeSettings).FullName;
        public static string decorationPlant = typeof(ZDecorationPlantSettings).FullName;
        public static string decorationRackArms = typeof(ZDecorationRackArmsSettings).FullName;
        public static string decorationSewage = typeof(ZDecorationSewageSettings).FullName;
        public static string decorationSkullCage = typeof(ZDecorationSkullCageSettings).FullName;
        public static string decorationTableBook = typeof(ZDecorationTableBookSettings).FullName;
        public static string decorationTable = typeof(ZDecorationTableSettings).FullName;
        public static string decorationWall = typeof(ZDecorationWallSettings).FullName;

        public static string monsterOctopus = typeof(ZMonsterOctopusSettings).FullName;
        public static string monsterOrk = typeof(ZMonsterOrkSettings).FullName;
        public static string monsterPoisonSlime = typeof(ZMonsterPoisonSlimeSettings).FullName;
        public static string monsterSlime = typeof(ZMonsterSlimeSettings).FullName;
        public static string monsterVader = typeof(ZMonsterVaderSettings).FullName;

        public static string obstacleBarrel = typeof(ZObstacleBarrelSettings).FullName;
        public static string obstacleBulb = typeof(ZObstacleBulbSettings).FullName;
        public static string obstacleChest = typeof(ZObstacleChestSettings).FullName;
        public static string obstacleExit = typeof(ZObstacleExitSettings).FullName;
        public static string obstacleFireBallCanon = typeof(ZObstacleFireBallCanonSettings).FullName;
        public static string obstacleFireBall = typeof(ZObstacleFireBallSettings).FullName;
        public static string obstacleFireTrap = typeof(ZObstacleFireTrapSettings).FullName;
        public static string obstacleMap = typeof(ZObstacleMapSettings).FullName;
        public static string obstaclePoison = typeof(ZObstaclePoisonSettings).FullName;
        public static string obstacleThornTrap = typeof(ZObstacleThornTrapSettings).FullName;
        public static string obstacleVase = typeof(ZObstacleVaseSettings).FullName;

        public static string portal = typeof(ZPortalSettings).FullName;

        /// <summary>
        /// This field is a literal string rather than a typeof name, and it enters the field-name
        /// lookup like the other string fields.
        /// </summary>
        public static string hero = "FenriNo.Settings.Hero.ZHeroSettings";

        /// <summary>
        /// Static field initializers run before this body, so every string field already holds its
        /// value when reflection reads it.
        /// </summary>
        static ZRoomObjectTypes()
        {
            _fieldNames = new Dictionary<string, string>();

            // All public static fields are returned, including any added later; fields that are
            // not strings are skipped by the check below.
            var staticFields = typeof(ZRoomObjectTypes).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

            foreach (var field in staticFields)
            {
                if (field.FieldType == typeof(string))
                {
                    var value = (string)field.GetValue(null);
                    // Dictionary.Add throws on a repeated key, so two fields that hold the same
                    // type name would make the type fail to initialize on first use.
                    _fieldNames.Add(value, field.Name);
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for any name that no string field holds; it is not a safe
        /// probe for arbitrary types.
        /// </summary>
        public static string GetFieldnameByType(string typeFullName)
        {
            return _fieldNames[typeFullName];
        }

        /// <summary>
        /// Returns a full type name for a known key; for example, "ork" gives the full name of
        /// ZMonsterOrkSettings. An unknown key gives an empty string, and the match is
        /// case-sensitive.
        /// </summary>
        public static string GetTypeByKey(string key)
        {
            string type = string.Empty;
            if (_keyToTypesAccordance.ContainsKey(key))
            {
                type = _keyToTypesAccordance[key].FullName;
            }
            return type;
        }

        /// <summary>
        /// Delegates to the string overload with the type's full name.
        /// </summary>
        public static string GetKeyByType(Type type)
        {
            return GetKeyByType(type.FullName);
        }

        /// <summary>
        /// Scans the five key entries one by one; First repeats the match that Any has already
        /// found, and an empty string comes back when no monster class has this full name.
        /// </summary>
        public static string GetKeyByType(string typeFullName)
        {
            string key = string.Empty;
            if (_keyToTypesAccordance.Any(x => x.Value.FullName == typeFullName))
            {
                key = _keyToTypesAccordance.First(x => x.Value.FullName == typeFullName).Key;
            }
            return key;
        }
    }
}
