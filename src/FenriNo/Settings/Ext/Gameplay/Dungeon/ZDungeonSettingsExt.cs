/*
 * Extension methods on dungeon settings that find a room's index by id, total gold and orbs over
 * the per-room exploration settings, redistribute orbs and monster levels between rooms, and build
 * portal mode settings with a random start position for each room. The room index found in rooms
 * is used directly into roomsExplorationSettings here and by the room extensions, so the two lists
 * are treated as parallel. BalanceOrbs and BalanceGrades change the settings in place.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriNor;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Mode;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Settings.Store;
using FenriNo.Settings.Ext.Gameplay.Dungeon.Room;

namespace FenriNo.Settings.Ext.Gameplay.Dungeon
{
    public static class ZDungeonSettingsExt
    {
        public static int GetRoomIndex(this ZDungeonSettings dungeonSettings, ZRoomSettings roomSettings)
        {
            return dungeonSettings.GetRoomIndex(roomSettings.id);
        }

        /// <summary>
        /// Returns -1 when no room entry carries the id.
        /// </summary>
        public static int GetRoomIndex(this ZDungeonSettings dungeonSettings, ZGameplayId roomId)
        {
            var index = dungeonSettings.rooms.FindIndex(x => x.roomId == roomId);
            return index;
        }

        /// <summary>
        /// Stops at the first room with zero or fewer orbs; an empty list gives false.
        /// </summary>
        public static bool HasRoomWithEmptyOrb(this ZDungeonSettings dungeonSettings)
        {
            var result = false;
            for(int i=0; i < dungeonSettings.roomsExplorationSettings.Count; i++)
            {
                var settings = dungeonSettings.roomsExplorationSettings[i];
                if (settings.orbs <= 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Stops at the first room with a positive orb count; an empty list gives false.
        /// </summary>
        public static bool HasRoomWithOrb(this ZDungeonSettings dungeonSettings)
        {
            var result = false;
            for (int i = 0; i < dungeonSettings.roomsExplorationSettings.Count; i++)
            {
                var settings = dungeonSettings.roomsExplorationSettings[i];
                if (settings.orbs > 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Sums gold over every room's exploration settings; 0 when there are none.
        /// </summary>
        public static int GetGold(this ZDungeonSettings dungeonSettings)
        {
            var result = 0;
            for (int i = 0; i < dungeonSettings.roomsExplorationSettings.Count; i++)
            {
                result += dungeonSettings.roomsExplorationSettings[i].gold;
            }
            return result;
        }

        public static int GetOrbs(this ZDungeonSettings dungeonSettings)
        {
            var result = 0;
            for (int i = 0; i < dungeonSettings.roomsExplorationSettings.Count; i++)
            {
                result += dungeonSettings.roomsExplorationSettings[i].orbs;
            }
            return result;
        }

        /// <summary>
        /// If any room has no orbs, every room is set to 0. Otherwise the current total is spread
        /// over the rooms again, so the total is kept but each room's share changes. Needs at least
        /// one room, and as many exploration settings as rooms.
        /// </summary>
        public static void BalanceOrbs(this ZDungeonSettings dungeonSettings)
        {
            var haveOrbsEmptyRooms = dungeonSettings.HasRoomWithEmptyOrb();
            if (haveOrbsEmptyRooms)
            {
                for (int i = 0; i < dungeonSettings.roomsExplorationSettings.Count; i++)
                {
                    var settings = dungeonSettings.roomsExplorationSettings[i];
                    settings.orbs = 0;
                }
            }
            else
            {
                var roomsCount = dungeonSettings.rooms.Count;
                var haveOrbsCount = dungeonSettings.GetOrbs();
                // Each room keeps at least 100 orbs (or an even share of a smaller total) and the
                // surplus over that is split randomly.
                // With 3 rooms and 500 orbs, the surplus is 200; the first room may take 80, the
                // second 0.4 of 120 = 48, and the last gets the rest, 72. So the total stays 500.
                var minOrbsCount = Mathf.Min(100, haveOrbsCount / Mathf.Max(roomsCount, 1));

                // A total under 100 per room lowers the minimum to an even share, so the surplus
                // never goes negative.
                var remainder = haveOrbsCount - (minOrbsCount * roomsCount);
                // Every room except the last draws a truncated random fraction of the surplus
                // still left, so later rooms draw from what earlier ones leave.
                for (int i = 0; i < roomsCount - 1; i++)
                {
                    var randomFloat = ZMath.Random0_1();
                    var randomInt = (int)(randomFloat * remainder);
                    dungeonSettings.roomsExplorationSettings[i].orbs = randomInt + minOrbsCount;
                    remainder = remainder - randomInt;
                }

                dungeonSettings.roomsExplorationSettings[roomsCount - 1].orbs = remainder + minOrbsCount;
            }

        }

        /// <summary>
        /// Raises each monster type to the highest level it has in any room. If room A lists a type
        /// at level 2 and room B lists it at 5, both end at 5. A room whose dictionary lacks a type
        /// does not gain it.
        /// </summary>
        public static void BalanceGrades(this ZDungeonSettings dungeonSettings)
        {
            var dic = new Dictionary<string, int>();

            for(int i=0; i < dungeonSettings.roomsExplorationSettings.Count; i++)
            {
                var setting = dungeonSettings.roomsExplorationSettings[i];
                foreach(var mv in setting.monstersLevels)
                {
                    if (!dic.ContainsKey(mv.Key))
                    {
                        dic[mv.Key] = mv.Value;
                    }
                    else
                    {
                        if (dic[mv.Key] < mv.Value)
                        {
                            dic[mv.Key] = mv.Value;
                        }
                    }
                }
            }

            for (int i = 0; i < dungeonSettings.roomsExplorationSettings.Count; i++)
            {
                var setting = dungeonSettings.roomsExplorationSettings[i];
                
                foreach (var mv in dic)
                {
                    if (setting.monstersLevels.ContainsKey(mv.Key))
                    {
                        setting.monstersLevels[mv.Key] = dic[mv.Key];
                    }
                }
            }
        }

        /// <summary>
        /// Loads each non-null room by its id value from the repository and stores one randomly
        /// picked start position under that room's index. Null entries get no position, and each
        /// call may pick different positions.
        /// </summary>
        public static ZExploreModePortalSettings CreateModePortalSettings(this ZDungeonSettings dungeonSettings, ZISettingsRepository roomSettingsRepository)
        {
            var result = new ZExploreModePortalSettings();
            for(int i=0; i < dungeonSettings.rooms.Count; i++)
            {
                if(dungeonSettings.rooms[i] != null)
                {
                    var roomSettings = roomSettingsRepository.Get<ZRoomSettings>(dungeonSettings.rooms[i].roomId.value);
                    result.roomsStartPositions[i] = roomSettings.GetStartPosition();
                }
            }            
            return result;
        }
    }
}
