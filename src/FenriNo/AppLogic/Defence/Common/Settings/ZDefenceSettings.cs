/*
 * Defines the lookup keys for the three defence settings sections, extension helpers for rarity
 * values, general settings and unsealed maps, and a JSON convertor that parses each section. The
 * convertor's parseMethods pairs each key with a parser. Each parser turns a JObject section into
 * a settings object and wraps it in SettingsInfo under the same key. The key methods are the only
 * source of these key strings, shared by the dictionary and the parsers, so changing one method
 * keeps both in step.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Settings.Core;
using FenriNo.Settings.UnlockConditions;
using FenriNo.Settings.Ext;

namespace FenriNo.AppLogic.Defence.Common.Settings
{
    /// <summary>
    /// Maps each settings type to its lookup key; none of the three methods reads the args
    /// parameter.
    /// </summary>
    [ZAttSettingsKeyClass]
    public static class ZSettingsKey
    {
        [ZAttSettingsKeyMethod(typeof(ZDefenceGeneralSettings))]
        public static string GetKeyForDefenceGeneral(object[] args = null)
        {
            return "defence_general";
        }

        [ZAttSettingsKeyMethod(typeof(ZDefenceMapUnsealTableSettings))]
        public static string GetKeyForDefenceMapUnseal(object[] args = null)
        {
            return "defence_map_unseal";
        }

        [ZAttSettingsKeyMethod(typeof(ZDefenceMapRarityTableSettings))]
        public static string GetKeyForDefenceMapRarities(object[] args = null)
        {
            return "defence_map_rarities";
        }
    }

    namespace Ext
    {
        public static class IntExt
        {
            /// <summary>
            /// Names for rarity values 0 to 2; any other value falls back to the default name.
            /// </summary>
            static Dictionary<int, string> _rarityNames = new Dictionary<int, string>()
            {
                {0, "tutorial"},
                {1, "common"},
                {2, "gold"},
            };

            const string _defaultName = "uknown";

            /// <summary>
            /// Returns the mapped name, so 1 gives "common", and returns the fallback for any
            /// unmapped value such as 5 or -1.
            /// </summary>
            public static string GetRarityName(this int rarity)
            {
                if (!_rarityNames.ContainsKey(rarity))
                {
                    return _defaultName;
                }
                else
                {
                    return _rarityNames[rarity];
                }
            }
        }

        public static class ZDefenceGeneralSettingsExt
        {
            /// <summary>
            /// Builds the base map from general settings. It takes a room id from baseRoomId and
            /// the base skin, sets rarity 0, gives a new GUID id in "N" format (32 hex digits, no
            /// hyphens), and sets -1 for both durabilities.
            /// </summary>
            public static ZDefenceMapUnsealedSettings CreateBaseMap(this ZDefenceGeneralSettings settings)
            {
                ZGameplayId roomId = new ZGameplayId() { value = settings.baseRoomId };
                int skin = settings.baseRoomSkin;
                return new ZDefenceMapUnsealedSettings()
                {
                    roomId = roomId,
                    skin = skin,
                    rarity = 0,
                    id = Guid.NewGuid().ToString("N"),
                    currentDurability = -1,
                    initialDurability = -1
                };
            }
        }

        public static class ZDefenceMapUnsealedSettingsExt
        {
            /// <summary>
            /// Returns 1 for a null map or a map whose room id value equals the base room id, and 0
            /// otherwise; a map from CreateBaseMap gives 1. A non-null map must have a room id, and
            /// generalSettings is read only when the map is non-null.
            /// </summary>
            public static float GetWeariness(this ZDefenceMapUnsealedSettings unsealedMap,
                                             ZDefenceGeneralSettings generalSettings)
            {
                if ((unsealedMap == null) || (unsealedMap.roomId.value == generalSettings.baseRoomId))
                {
                    return 1f;
                }

                return 0f;
            }
        }

        public class ZDefenceSettingsConvertor : ZJsonBaseSettingsConvertor
        {
            /// <summary>
            /// Each read builds a new dictionary that pairs a section key with its parser; the
            /// parsers call the same key methods for the returned info key.
            /// </summary>
            protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
            {
                get { return new Dictionary<string, Func<JObject, SettingsInfo>>()
                    {
                        { ZSettingsKey.GetKeyForDefenceMapRarities(), ParseRaritySettings },
                        { ZSettingsKey.GetKeyForDefenceGeneral(), ParseGeneralSettings },
                        { ZSettingsKey.GetKeyForDefenceMapUnseal(), ParseUnsealSettings },
                    };
                }
            }

            /// <summary>
            /// Reads the "items" array into one rarity entry per element, in order. min_durability
            /// and max_durability form the durability range.
            /// </summary>
            SettingsInfo ParseRaritySettings(JObject section)
            {
                ZDefenceMapRarityTableSettings tableSettings = new ZDefenceMapRarityTableSettings();

                foreach (var item in section.Value<JArray>("items"))
                {
                    // Durations are read as integer minutes, so an unsealing_duration of 90
                    // becomes a TimeSpan of 1 hour 30 minutes. The ad limit is read from
                    // unsealing_duration_reduce_by_ads_max_count.
                    ZDefenceMapRaritySettings raritySettings = new ZDefenceMapRaritySettings()
                    {
                        value = item.Value<int>("value"),
                        name = item.Value<string>("name"),
                        durabilityRange = new ZRange<int>
                        {
                            min = item.Value<int>("min_durability"),
                            max = item.Value<int>("max_durability")
                        },

                        priceToStartUnsealing = item.Value<int>("price_to_start_unsealing"),
                        unsealingDuration = TimeSpan.FromMinutes(item.Value<int>("unsealing_duration")),
                        priceToCompleteUnsealing = item.Value<int>("price_to_complete_unsealing"),
                        unsealingDurationReduceValueByAds = TimeSpan.FromMinutes(item.Value<int>("unsealing_duration_reduce_value_by_ads")),
                        watchAdLimit = item.Value<int>("unsealing_duration_reduce_by_ads_max_count"),
                        goldBySell = item.Value<int>("gold_by_sell"),
                        gemsBySell = item.Value<int>("gems_by_sell"),
                    };

                    tableSettings.rarities.Add(raritySettings);
                }

                string key = ZSettingsKey.GetKeyForDefenceMapRarities();
                var info = new SettingsInfo()
                {
                    key = key,
                    settings = tableSettings
                };

                return info;
            }

            /// <summary>
            /// Reads one unseal entry per element of "items", each with its rarity, pve_location
            /// and a "ranges" array. Each range gives min and max room counts, a skin and a float
            /// weight, appended in source order.
            /// </summary>
            SettingsInfo ParseUnsealSettings(JObject section)
            {
                ZDefenceMapUnsealTableSettings tableSettings = new ZDefenceMapUnsealTableSettings();

                foreach (var item in section.Value<JArray>("items"))
                {
                    ZDefenceMapUnsealSettings unsealSettings = new ZDefenceMapUnsealSettings()
                    {
                        rarity = item.Value<int>("rarity"),
                        pveLocation = item.Value<string>("pve_location")
                    };
                    // Each item needs a ranges array, because foreach over a null value would
                    // throw; the inner loop adds one rooms-range entry per element.
                    var ranges = item.Value<JArray>("ranges");
                    foreach (var range in ranges)
                    {
                        unsealSettings.roomsRanges.Add(new ZDefenceMapRoomsRangeSettings
                        {
                            rooms = new ZRange<int>() { min = range.Value<int>("min"), max = range.Value<int>("max") },
                            skin = range.Value<int>("skin"),
                            weight = range.Value<float>("weight"),
                        });
                    }

                    tableSettings.unsealSettingsItems.Add(unsealSettings);
                }

                string key = ZSettingsKey.GetKeyForDefenceMapUnseal();
                var info = new SettingsInfo()
                {
                    key = key,
                    settings = tableSettings
                };

                return info;
            }

            /// <summary>
            /// Reads the base room id and skin, then the locked_slots and unlock_conditions arrays
            /// into dictionaries keyed by slot index.
            /// </summary>
            SettingsInfo ParseGeneralSettings(JObject section)
            {
                var settings = new ZDefenceGeneralSettings();

                settings.baseRoomId = section.Value<string>("base_room_id");
                settings.baseRoomSkin = section.Value<int>("base_room_skin");

                var locked_slots = section.Value<JArray>("locked_slots");
                foreach (var item in locked_slots)
                {
                    int index = item.Value<int>("index");
                    bool locked = item.Value<bool>("locked");
                    // Indexer assignment means a repeated index keeps its last entry, so index 2
                    // listed as locked and then unlocked ends unlocked.
                    settings.lockedSlots[index] = locked;
                }

                var unlock_conditions = section.Value<JArray>("unlock_conditions");
                foreach (var item in unlock_conditions)
                {
                    int index = item.Value<int>("index");
                    // The ToUnlockCondition extension turns the condition string into an unlock
                    // condition; a repeated index keeps the last one.
                    ZIUnlockCondition cond = item.Value<string>("condition").ToUnlockCondition();
                    settings.unlockSlotConditions[index] = cond;
                }

                return new SettingsInfo()
                {
                    key = ZSettingsKey.GetKeyForDefenceGeneral(),
                    settings = settings
                };
            }
        }
    }
}
