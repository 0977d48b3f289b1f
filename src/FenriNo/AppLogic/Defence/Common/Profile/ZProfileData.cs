/*
 * Defence profile state and the logic that deep-copies it. The root object holds the attack index,
 * sealed maps, inventory slots, unsealing state, dungeon results and an integer-keyed counter.
 * Results in turn hold defence maps and per-room results. Each type implements Clone by copying
 * value fields and strings and by cloning each nested object through its own Clone, so nested
 * objects are cloned and not shared. Null list entries stay null in the copy, and null strings
 * become empty strings.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Defence.Common.Settings;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileDataDefence : ICloneable
    {
        public int attacksIndex;
        public List<ZDefenceMapSealedSettings> sealedMaps;
        public List<ZProfileDataDefenceMapUnsealedSlot> inventory;
        public ZProfileDataDefenceUnsealing unsealing;
        public List<ZProfileDataDefenceDungeonResult> results;
        public bool isSpecialDialogShowed;
        /// <summary>
        /// The constructor seeds keys 0, 1 and 2 with zero, so those keys can be read or
        /// incremented without adding them first.
        /// </summary>
        public Dictionary<int, int> unsealedMapsStatistic;

        public ZProfileDataDefence()
        {
            sealedMaps = new List<ZDefenceMapSealedSettings>();
            unsealing = new ZProfileDataDefenceUnsealing();
            inventory = new List<ZProfileDataDefenceMapUnsealedSlot>();
            results = new List<ZProfileDataDefenceDungeonResult>();
            isSpecialDialogShowed = false;
            unsealedMapsStatistic = new Dictionary<int, int>()
            {
                {0, 0},
                {1, 0},
                {2, 0}
            };
        }

        /// <summary>
        /// Starts from a new instance whose constructor has already made the empty lists and the
        /// seeded counter, then fills them. This assumes unsealing and all three lists are
        /// non-null, because the Clone call or the foreach would throw otherwise.
        /// </summary>
        public object Clone()
        {
            ZProfileDataDefence newObject = new ZProfileDataDefence()
            {
                attacksIndex = this.attacksIndex,
                isSpecialDialogShowed = this.isSpecialDialogShowed,
                unsealing = this.unsealing.Clone() as ZProfileDataDefenceUnsealing
            };

            foreach(var item in inventory)
            {
                newObject.inventory.Add(item != null ? item.Clone() as ZProfileDataDefenceMapUnsealedSlot : null);
            }

            foreach(var item in sealedMaps)
            {
                newObject.sealedMaps.Add(item != null ? item.Clone() as ZDefenceMapSealedSettings : null);
            }

            foreach(var item in results)
            {
                newObject.results.Add(item != null ? item.Clone() as ZProfileDataDefenceDungeonResult : null);
            }

            // Writing through the indexer overwrites the seeded zeros and adds any further keys.
            // The copy therefore ends with the source's entries plus, at zero, any of keys 0 to 2
            // that the source lacked.
            foreach(var item in unsealedMapsStatistic)
            {
                newObject.unsealedMapsStatistic[item.Key] = item.Value;
            }
            
            return newObject;
        }
    }

    [Serializable]
    public class ZProfileDataDefenceDungeonResult : ICloneable
    {
        public int index;
        public string userId;
        public string userName;
        public int userLevel;
        public int userPower;
        public DateTime defenceTime;
        public bool isRevenged;
        public bool isSuccessful;
        public int orbSlotId;
        public int stolenOrb;
        public int stolenGold;
        public List<ZDefenceMapUnsealedSettings> defenceMaps;
        public List<ZProfileDataDefenceExplorationRoomResult> roomResults;

        public ZProfileDataDefenceDungeonResult()
        {
            defenceMaps = new List<ZDefenceMapUnsealedSettings>();
            roomResults = new List<ZProfileDataDefenceExplorationRoomResult>();
        }
        
        /// <summary>
        /// Copies each scalar field. userId and userName are copied strings, and null or empty
        /// becomes empty. Both lists are then filled entry by entry with clones.
        /// </summary>
        public object Clone()
        {
            ZProfileDataDefenceDungeonResult newObject = new ZProfileDataDefenceDungeonResult()
            {
                userId = string.IsNullOrEmpty(userId) ? string.Empty : string.Copy(userId),
                index = index,
                defenceTime = defenceTime,
                isRevenged = isRevenged,
                isSuccessful = isSuccessful,
                stolenGold = stolenGold,
                stolenOrb = stolenOrb,
                userLevel = userLevel,
                userName = string.IsNullOrEmpty(userName) ? string.Empty : string.Copy(userName),
                userPower = userPower,
                orbSlotId = orbSlotId
            };

            // Each defence map is cloned through the base map Clone, which rebuilds the unsealed
            // map type and clones its room id.
            foreach(var item in defenceMaps)
            {
                newObject.defenceMaps.Add(item != null ? item.Clone() as ZDefenceMapUnsealedSettings : null);
            }

            foreach(var item in roomResults)
            {
                newObject.roomResults.Add(item != null ? item.Clone() as ZProfileDataDefenceExplorationRoomResult : null);
            }

            return newObject;
        }
    }

    [Serializable]
    public class ZProfileDataDefenceExplorationRoomResult : ICloneable
    {
        public int startHealthValue;
        public int finishHealthValue;
        public Dictionary<string, int> inflictedDamageObjects;

        public ZProfileDataDefenceExplorationRoomResult()
        {
            inflictedDamageObjects = new Dictionary<string, int>();
        }

        public object Clone()
        {
            ZProfileDataDefenceExplorationRoomResult newObject = new ZProfileDataDefenceExplorationRoomResult()
            {
                startHealthValue = startHealthValue,
                finishHealthValue = finishHealthValue
            };

            // Entries with an empty key are skipped. Keys are copied strings and amounts are plain
            // ints, so {"a":5, "":2} clones to {"a":5}.
            foreach(var key in inflictedDamageObjects)
            {
                if(!string.IsNullOrEmpty(key.Key))
                {
                    newObject.inflictedDamageObjects[string.Copy(key.Key)] = key.Value;
                }
            }

            return newObject;
        }
    }

    [Serializable]
    public class ZProfileDataDefenceMapUnsealedSlot : ICloneable
    {
        public int index;
        public bool locked;
        public ZDefenceMapUnsealedSettings map;

        /// <summary>
        /// Builds the copy field by field; the map is deep-cloned, and a null map stays null in the
        /// copy.
        /// </summary>
        public object Clone()
        {
            ZProfileDataDefenceMapUnsealedSlot newObject = new ZProfileDataDefenceMapUnsealedSlot();
            newObject.index = index;
            newObject.locked = locked;
            newObject.map = map != null ? map.Clone() as ZDefenceMapUnsealedSettings : null;
            return newObject;
        }
    }
}
