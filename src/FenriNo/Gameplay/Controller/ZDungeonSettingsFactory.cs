/*
 * Builds a ZDungeonSettings for four kinds of run: a given list of rooms, two rooms drawn at
 * random for a user level, defence maps, and a PvE level. Each builder looks up a room settings
 * object for every room and adds its description. It also adds exploration settings for that room:
 * skin, a grade for each monster type, gold and orbs. Once the room list is complete, the portal
 * settings take each room's start position and the stars settings are attached. The shared state
 * is the single instance and its fixed list of monster type names, which are the keys of every
 * room's monster levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JalriNor;
using JalriNor.User;
using FenriNo.AppLogic.Settings.Common;
using JalriNor.Localization;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Mode;
using FenriNo.Settings.Core;
using FenriNo.Settings.Ext.Gameplay.Dungeon;
using FenriNo.Settings.Ext.Gameplay.Dungeon.Room;
using JalriNor.Model;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Ritual.Common.Reward;
using FenriNo.AppLogic.Progress.Common.Reward;
using FenriNo.Common.Utils;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Pvp.Settings.Ext;
using FenriNo.AppLogic.Defence.Common.Settings;
using ZSettingsKey = FenriNo.AppLogic.Settings.Common.ZSettingsKey;

namespace FenriNo.Gameplay.Controller
{
	/// <summary>
	/// Only one instance exists: the static constructor creates it eagerly and the private
	/// constructor blocks any other.
	/// </summary>
	public class ZDungeonSettingsFactory
    {
        private static ZDungeonSettingsFactory _instance;
        public static ZDungeonSettingsFactory instance
        {
            get
            {
                return _instance;
            }
        }

        static ZDungeonSettingsFactory()
        {
            _instance = new ZDungeonSettingsFactory();
        }

        /// <summary>
        /// Full type names of the five monster settings classes. Both exploration builders loop
        /// over this array, so it fixes which keys appear in monstersLevels; the grades dictionary
        /// of the defence and PvE paths must contain each of these names.
        /// </summary>
        private string[] _monstersTypes = new string[]
        {
            typeof(ZMonsterOrkSettings).FullName,
            typeof(ZMonsterOctopusSettings).FullName,
            typeof(ZMonsterSlimeSettings).FullName,
            typeof(ZMonsterPoisonSlimeSettings).FullName,
            typeof(ZMonsterVaderSettings).FullName,
        };

        private string[] _obstaclesTypes = new string[]
        {
            typeof(ZObstacleFireBallCanonSettings).FullName,
            typeof(ZObstacleThornTrapSettings).FullName,
            typeof(ZObstacleFireTrapSettings).FullName,
        };

        private ZDungeonSettingsFactory()
        {

        }

        /// <summary>
        /// Each pair's Key is the room settings key and its Value is the room skin. Rooms are added
        /// in list order, and the dungeon is named after a random nickname.
        /// </summary>
        public ZDungeonSettings ConstructDungeonSettings(List<KeyValuePair<int, int>> rooms, ZGameplayModeType modeType)
        {
            string username = ZNameRandomGenerator.GetNickname();

            ZDungeonSettings dungeonSettings = new ZDungeonSettings()
            {
                name = string.Format(ZLocalization.String("dungeon_name_text"), username),
            };

            foreach(KeyValuePair<int, int> pair in rooms)
            {
                // Every room here uses difficulty 1, and that value also indexes the monster, gold
                // and orb tables in CreateRoomExplorationSettings.
                int difficulty = 1;

                //PvP specific
                ZRoomSettings roomSettings = ZSettingsManager.instance.GetSettings<ZRoomSettings>(ZSettingsKey.For<ZRoomSettings>(pair.Key));
                dungeonSettings.rooms.Add(roomSettings.GetDescription());
                ZRoomExplorationSettings roomExplorationSettings = CreateRoomExplorationSettings(modeType, pair.Value, pair.Key, difficulty);
                dungeonSettings.roomsExplorationSettings.Add(roomExplorationSettings);
            }

            // Both balancing passes run after every room has been added, so they see the whole
            // room list.
            ZDungeonSettingsExt.BalanceOrbs(dungeonSettings);
            ZDungeonSettingsExt.BalanceGrades(dungeonSettings);

            // The portal settings read dungeonSettings.rooms, so this call must come after the
            // loop has filled it.
            dungeonSettings.exploreModeSettings = CreateModePortalSettings(dungeonSettings);

            // Stars settings are always taken from the Normal entry, whatever modeType is.
            dungeonSettings.starsSettings = ZSettingsManager.instance.GetSettings<ZStarsSettings>(ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.Normal.ToString()));

            return dungeonSettings;
        }

        //EXPLORE MODE
        public ZDungeonSettings ConstructDungeonSettings(int userLevel, string userName, ZGameplayModeType modeType)
        {
            // The explore dungeon always has two rooms. Each room draws its own range entry from
            // the user level's table, so the two rooms can differ in room key, difficulty and
            // skin.
            int roomsCount = 2;

            ZDungeonSettings dungeonSettings = new ZDungeonSettings()
            {
                name = string.Format(ZLocalization.String("dungeon_name_text"), userName),
            };


            // Room keys already chosen, kept so that later draws avoid repeating them.
            List<int> rooms = new List<int>();

            ZPvpFindRoomsSettings findRoomsSettings = ZSettingsManager.instance.GetSettings<ZPvpFindRoomsSettings>(ZSettingsKey.For<ZPvpFindRoomsSettings>(modeType));

            for (int i = 0; i < roomsCount; i++)
            {
                ZPvpRoomsRangeSettings findRoomsRange = ZMath.RandomValue<ZPvpRoomsRangeSettings>(findRoomsSettings.GetTable(userLevel));

                int difficulty = ZMath.RandomValue<int>(findRoomsRange.difficulties);

                // The +1 here and in the guard below treat min..max as inclusive. For example, min
                // 3 and max 5 gives three possible keys.
                int roomKey = ZRandomUtility.Range(findRoomsRange.rooms.min, findRoomsRange.rooms.max + 1);

                // The redraw loop runs only while fewer keys have been chosen than the range
                // holds. When the range is used up, the duplicate key is used for the room but not
                // recorded. For example, with min = max = 4 and 4 already taken, the second room
                // is 4 again.
                if (rooms.Count < findRoomsRange.rooms.max + 1 - findRoomsRange.rooms.min)
                {
                    while (rooms.Contains(roomKey))
                    {
                        roomKey = ZRandomUtility.Range(findRoomsRange.rooms.min, findRoomsRange.rooms.max + 1);
                    }
                    rooms.Add(roomKey);
                }

                //PvP specific
                ZRoomSettings roomSettings = ZSettingsManager.instance.GetSettings<ZRoomSettings>(ZSettingsKey.For<ZRoomSettings>(roomKey));
                dungeonSettings.rooms.Add(roomSettings.GetDescription());
                ZRoomExplorationSettings roomExplorationSettings = CreateRoomExplorationSettings(modeType, findRoomsRange.skin, roomKey, difficulty);
                dungeonSettings.roomsExplorationSettings.Add(roomExplorationSettings);
            }

            ZDungeonSettingsExt.BalanceOrbs(dungeonSettings);
            ZDungeonSettingsExt.BalanceGrades(dungeonSettings);

            dungeonSettings.exploreModeSettings = CreateModePortalSettings(dungeonSettings);

            dungeonSettings.starsSettings = ZSettingsManager.instance.GetSettings<ZStarsSettings>(ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.Normal.ToString()));

            return dungeonSettings;
        }

        //DEFENCE
        public ZDungeonSettings ConstructDungeonSettings(string userName, Dictionary<string, int> grades, params ZDefenceMapUnsealedSettings[] maps)
        {
            // One room is built for each map, in argument order. All rooms get the same grades and
            // zero gold, and no balancing pass runs. The room settings are fetched by the map's
            // roomId value directly.
            ZDungeonSettings dungeonSettings = new ZDungeonSettings()
            {
                name = string.Format(ZLocalization.String("dungeon_name_text"), userName),
            };

            foreach (ZDefenceMapUnsealedSettings mapSettings in maps)
            {
                FenriNo.Settings.Dungeon.ZRoomSettings roomSettings = ZSettingsManager.instance.GetSettings<FenriNo.Settings.Dungeon.ZRoomSettings>(mapSettings.roomId.value);
                dungeonSettings.rooms.Add(roomSettings.GetDescription());
                ZRoomExplorationSettings roomExplorationSettings = CreateRoomExplorationSettings(mapSettings.skin, grades, 0);
                dungeonSettings.roomsExplorationSettings.Add(roomExplorationSettings);
            }

            dungeonSettings.exploreModeSettings = CreateModePortalSettings(dungeonSettings);

            dungeonSettings.starsSettings = ZSettingsManager.instance.GetSettings<ZStarsSettings>(ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.Normal.ToString()));

            return dungeonSettings;
        }

        //PVE
        public ZDungeonSettings ConstructPveDungeonSettings(ZPveLevelSettings levelSettings, ZGameplayModeType modeType)
        {
            // The PvE level supplies the rooms, skin and guardian grades. Its gold, orb and xp
            // rewards are each summed across all matching reward entries.
            string username = ZNameRandomGenerator.GetNickname();

            ZDungeonSettings dungeonSettings = new ZDungeonSettings()
            {
                name = string.Format(ZLocalization.String("dungeon_name_text"), username),
            };

            int gold = 0;

            // The type filter in FindAll means the as-cast below yields a non-null object for each
            // entry it returns.
            foreach (ZRewardBaseSettings rewardSetting in levelSettings.rewards.FindAll((x) => x is ZRewardGoldSettings))
            {
                ZRewardGoldSettings gSettings = rewardSetting as ZRewardGoldSettings;
                if (gSettings != null)
                {
                    gold += gSettings.value;
                }
            }

            int orbs = 0;

            foreach (ZRewardBaseSettings rewardSetting in levelSettings.rewards.FindAll((x) => x is ZRewardOrbSettings))
            {
                ZRewardOrbSettings oSettings = rewardSetting as ZRewardOrbSettings;
                if (oSettings != null)
                {
                    orbs += oSettings.value;
                }
            }

            foreach (int index in levelSettings.rooms)
            {
                FenriNo.Settings.Dungeon.ZRoomSettings roomSettings = ZSettingsManager.instance.GetSettings<FenriNo.Settings.Dungeon.ZRoomSettings>(ZSettingsKey.For<FenriNo.Settings.Dungeon.ZRoomSettings>(index));
                dungeonSettings.rooms.Add(roomSettings.GetDescription());
                // guardianLevels is used as the grades dictionary, so it must contain every
                // monster type name.
                ZRoomExplorationSettings roomExplorationSettings = CreateRoomExplorationSettings(levelSettings.skin, levelSettings.guardianLevels, gold);
                roomExplorationSettings.orbs = orbs;
                // Only the first room receives the summed gold, which is zeroed so later rooms get
                // none. Every room holds the level's orbs: a won run pays the orbs of one of the
                // first two rooms, drawn at random.
                gold = 0;
                dungeonSettings.roomsExplorationSettings.Add(roomExplorationSettings);
            }


            // PvE uses the Pve stars entry, unlike the other builders.
            ZStarsSettings starsSettings = ZSettingsManager.instance.GetSettings<ZStarsSettings>(ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.Pve.ToString()));

            int xp = 0;

            foreach (ZRewardBaseSettings rewardSetting in levelSettings.rewards.FindAll((x) => x is ZRewardXpSettings))
            {
                ZRewardXpSettings xSettings = rewardSetting as ZRewardXpSettings;
                if (xSettings != null)
                {
                    xp += xSettings.value;
                }
            }

            // When the xp rewards sum to a positive value, all of it goes to index 3 and indexes 0
            // to 2 are set to 0. For example, rewards of 50 and 30 give xp[3] = 80. When no xp is
            // rewarded, the table is left as loaded.
            if (xp > 0)
            {
                starsSettings.xp[3] = xp;
                starsSettings.xp[2] = 0;
                starsSettings.xp[1] = 0;
                starsSettings.xp[0] = 0;
            }

            dungeonSettings.starsSettings = starsSettings;

            dungeonSettings.exploreModeSettings = CreateModePortalSettings(dungeonSettings);

            return dungeonSettings;
        }

        /// <summary>
        /// Chains the rooms so that each room's entrance is the border opposite the previous room's
        /// exit. The first room gets no entrance and the last gets no exit. For example, if room 0
        /// exits Right, room 1 enters on the Left. The start position comes from the first room.
        /// </summary>
        private ZExploreModeGateSettings CreateModeGateSettings(ZDungeonSettings dungeonSettings)
        {
            ZExploreModeGateSettings settings = new ZExploreModeGateSettings();

            ZBorderType? previousExit = null;

            for (int i = 0; i < dungeonSettings.rooms.Count; i++)
            {
                ZBorderType? entrance = SelectEntrance(i == 0, previousExit);
                if (entrance != null)
                {
                    settings.roomsEntrances[i] = (ZBorderType)entrance;
                }

                ZBorderType? exit = SelectExit(i == dungeonSettings.rooms.Count - 1, entrance);
                if (exit != null)
                {
                    settings.roomsExits[i] = (ZBorderType)exit;
                }

                previousExit = exit;
            }

            FenriNo.Settings.Dungeon.ZRoomSettings firstRoomSettings = ZSettingsManager.instance.GetSettings<FenriNo.Settings.Dungeon.ZRoomSettings>(dungeonSettings.rooms[0].roomId.value);
            settings.firstRoomStartPosition = firstRoomSettings.GetStartPosition();

            return settings;
        }

        private ZBorderType? SelectEntrance(bool isFirstRoom, ZBorderType? previousExit)
        {
            // Top is returned for a room that is not first but has no previous exit.
            ZBorderType? entrance = ZBorderType.Top;

            if (isFirstRoom)
            {
                entrance = null;
            }
            else if (previousExit != null)
            {
                switch (previousExit.Value)
                {
                    case ZBorderType.Bottom:
                        entrance = ZBorderType.Top;
                        break;
                    case ZBorderType.Left:
                        entrance = ZBorderType.Right;
                        break;
                    case ZBorderType.Right:
                        entrance = ZBorderType.Left;
                        break;
                    case ZBorderType.Top:
                        entrance = ZBorderType.Bottom;
                        break;
                }
            }

            return entrance;
        }

        /// <summary>
        /// A room other than the last gets an exit drawn at random from every ZBorderType value
        /// except its entrance. When the entrance is null, all values are candidates.
        /// </summary>
        private ZBorderType? SelectExit(bool isLastRoom, ZBorderType? entrance = null)
        {
            ZBorderType? exit = ZBorderType.Bottom;

            if (isLastRoom)
            {
                exit = null;
            }
            else
            {
                List<ZBorderType> exits = new List<ZBorderType>();
                foreach (ZBorderType border in Enum.GetValues(typeof(ZBorderType)))
                {
                    if (entrance == null || border != (ZBorderType)entrance)
                    {
                        exits.Add(border);
                    }
                }

                int index = ZRandomUtility.Range(0, exits.Count);
                exit = exits[index];
            }

            return exit;
        }

        /// <summary>
        /// Start positions are stored by room index, read from the settings of each room
        /// description's roomId. Index i here matches index i of roomsExplorationSettings.
        /// </summary>
        private ZExploreModePortalSettings CreateModePortalSettings(ZDungeonSettings dungeonSettings)
        {
            ZExploreModePortalSettings settings = new ZExploreModePortalSettings();

            for (int i = 0; i < dungeonSettings.rooms.Count; i++)
            {
                FenriNo.Settings.Dungeon.ZRoomSettings roomSettings = ZSettingsManager.instance.GetSettings<FenriNo.Settings.Dungeon.ZRoomSettings>(dungeonSettings.rooms[i].roomId.value);
                settings.roomsStartPositions[i] = roomSettings.GetStartPosition();
            }

            return settings;
        }

        /// <summary>
        /// The difficulty table is picked by mode, room index and difficulty, and its monster, gold
        /// and orb table indexes are read at position difficulty.
        /// </summary>
        private ZRoomExplorationSettings CreateRoomExplorationSettings(ZGameplayModeType modeType, int skin, int roomIndex, int difficulty)
        {
            ZRoomExplorationSettings settings = new ZRoomExplorationSettings();

            settings.skin = skin;

            ZPvpRoomsTableSettings pvpRoomsTableSettings = ZSettingsManager.instance.GetSettings<ZPvpRoomsTableSettings>(ZSettingsKey.For<ZPvpRoomsTableSettings>(modeType));
            ZPvpDifficultyTablesSettings difficultyTablesSettings = ZSettingsManager.instance.GetSettings<ZPvpDifficultyTablesSettings>();
            ZPvpDifficultySettings difficultySettings = pvpRoomsTableSettings.GetDifficultyTable(difficultyTablesSettings, roomIndex, difficulty);

            settings.mapRarity = pvpRoomsTableSettings.GetDefenceMapRarityByRoom(roomIndex);


            //monsters_levels
            int monstersTableIndex = difficultySettings.monstersTable[difficulty];
            Dictionary<int, float> monsterTable = ZSettingsManager.instance.GetSettings<ZPvpMonsterGradeTablesSettings>().tables[monstersTableIndex];

            for (int i = 0; i < _monstersTypes.Length; i++)
            {
                string type = _monstersTypes[i];
                // Each monster type draws its own grade separately from the same table, so grades
                // can differ within one room.
                int grade = ZMath.RandomValue<int>(monsterTable);
                settings.monstersLevels[type] = grade;
            }


            //remains_gold
            int goldTableIndex = difficultySettings.goldTable[difficulty];
            // Gold is drawn in two steps: first a range from the gold table, then a value from
            // within that range.
            FenriNo.Settings.Core.ZRange<int> rangeGoldValue = ZMath.RandomValue<FenriNo.Settings.Core.ZRange<int>>(ZSettingsManager.instance.GetSettings<ZPvpGoldTablesSettings>(ZSettingsKey.For<ZPvpGoldTablesSettings>()).GetTable(goldTableIndex));
            settings.gold = ZRandomUtility.Range(rangeGoldValue.min, rangeGoldValue.max);

            if (modeType == ZGameplayModeType.Normal)
            {
                // Normal mode halves the gold and truncates the result, so 15 becomes 7. Defence
                // and Tutorial get no gold.
                settings.gold = (int)((float)settings.gold/2);
            }
            else if (modeType == ZGameplayModeType.Defence || modeType == ZGameplayModeType.Tutorial)
            {
                settings.gold = 0;
            }


            //orbs
            if (modeType == ZGameplayModeType.Normal || modeType == ZGameplayModeType.Stars)
            {
                // Only Normal and Stars get orbs. They are drawn the same two-step way as gold,
                // and the gold range variable is reused for the orb range.
                int orbTableIndex = difficultySettings.orbTable[difficulty];
                rangeGoldValue = ZMath.RandomValue<FenriNo.Settings.Core.ZRange<int>>(ZSettingsManager.instance.GetSettings<ZPvpOrbTablesSettings>(ZSettingsKey.For<ZPvpOrbTablesSettings>()).GetTable(orbTableIndex));
                settings.orbs = ZRandomUtility.Range(rangeGoldValue.min, rangeGoldValue.max);
            }
            else
            {
                settings.orbs = 0;
            }

            return settings;
        }

        /// <summary>
        /// Builds a room's settings from fixed values instead of tables: given skin and gold, no
        /// orbs, and grades copied per monster type. The dictionary indexer throws
        /// KeyNotFoundException if a monster type name is missing.
        /// </summary>
        private ZRoomExplorationSettings CreateRoomExplorationSettings(int roomSkin, Dictionary<string, int> grades, int gold)
        {
            ZRoomExplorationSettings settings = new ZRoomExplorationSettings() { skin = roomSkin, gold = gold, orbs = 0 };

            for (int i = 0; i < _monstersTypes.Length; i++)
            {
                string type = _monstersTypes[i];
                int grade = grades[type];
                settings.monstersLevels[type] = grade;
            }

            return settings;
        }
    }
}
