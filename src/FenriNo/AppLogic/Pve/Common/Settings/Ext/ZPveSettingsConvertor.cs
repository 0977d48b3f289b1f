/*
 * Converts parsed JSON settings sections for PVE into typed settings objects. parseMethods maps
 * each section name to a parser. Every parser walks the section's items array, builds one object
 * per item, and returns the result in a SettingsInfo paired with a settings key. Levels parsing
 * decodes string fields with GetRewards and GetType, and locations parsing hands unlock rules to
 * ParseLocationConditions. Comma-separated fields are stripped of spaces and newlines before they
 * are split.
 */
namespace FenriNo.AppLogic.Pve.Common.Settings.Ext
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json.Linq;

    using FenriNo.AppLogic.League.Common.Settings;
    using FenriNo.AppLogic.Reward.Common.Settings.Ext;
    using FenriNo.AppLogic.Settings.Common;
    using FenriNo.Settings.Dungeon;
    using FenriNo.Settings.Gameplay;
    using FenriNo.Settings.UnlockConditions;
    using ZSettingsKey = FenriNo.AppLogic.Pve.Common.Settings.ZSettingsKey;

    public class ZPveSettingsConvertor: ZJsonBaseSettingsConvertor
    {
        #region Fields
        /// <summary>
        /// Full type names of five monster settings types; each becomes a key in a level's
        /// guardianLevels, and all of them get the same value.
        /// </summary>
        private string[] _monstersTypes = new string[]{ typeof(ZMonsterOrkSettings).FullName,
                                                        typeof(ZMonsterOctopusSettings).FullName,
                                                        typeof(ZMonsterSlimeSettings).FullName,
                                                        typeof(ZMonsterPoisonSlimeSettings).FullName,
                                                        typeof(ZMonsterVaderSettings).FullName };
        #endregion // Fields

        #region Parse methods
        /// <summary>
        /// A new dictionary is built on every get. For levels, locations and boss, the section name
        /// equals the settings key that the parser stores its result under.
        /// </summary>
        protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
        {
            get
            {
                return new Dictionary<string, Func<JObject, SettingsInfo>>()
                {
                    {"pve_levels",             ParseLevelsSettings },
                    {"pve_locations",          ParseLocationsSettings },
                    {"pve_stars",              ParseStarsSettings },
                    {"pve_boss",               ParseBossSettings },
                };
            }
        }

        /// <summary>
        /// Builds one ZPveLevelSettings per item in JSON order, with no sorting or duplicate check,
        /// and returns the holder under the pve_levels key.
        /// </summary>
        private SettingsInfo ParseLevelsSettings(JObject section)
        {
            var slotSettingsHolder = new ZPveLevelSettingsHolder();
            var itemsSectionArray = section.Value<JArray>("items");
            foreach (var item in itemsSectionArray)
            {
                var guardianLevels = new Dictionary<string, int>();
                foreach (var monster in _monstersTypes)
                {
                    // Every monster type gets the item's single guardians_level value, so one row
                    // sets the same level for all five.
                    guardianLevels[monster] = item.Value<int>("guardians_level");
                }

                var roomStr     = item.Value<string>("rooms");
                // Spaces and newlines are removed and the string is split on commas; pieces that
                // are not integers are skipped. For example, 3, 5, x,7 becomes 3,5,x,7 and yields
                // 3, 5 and 7, and an empty string yields no rooms. A null rooms value makes
                // Replace throw.
                var roomsList   = roomStr.Replace(" ", "").Replace("\n", "").Split(',');
                var rooms       = new List<int>();

                foreach (var roomString in roomsList)
                {
                    var roomsInt = -1;
                    if (int.TryParse(roomString, out roomsInt))
                    {
                        rooms.Add(roomsInt);
                    }
                }

                // rewards and type are decoded from strings by GetRewards and GetType below; the
                // other fields are read as they are.
                var levelInfo = new ZPveLevelSettings()
                {
                    levelNo       = item.Value<int>("level_no"),
                    skin          = item.Value<int>("skin"),
                    guardianLevels = guardianLevels,
                    rooms          = rooms,
                    rewards        = GetRewards(item.Value<string>("rewards")),
                    startDialog    = item.Value<string>("start_dialog"),
                    type           = GetType(item.Value<string>("type")),
                    context        = item.Value<string>("context")
                };

                slotSettingsHolder.pveLevelSettingsList.Add(levelInfo);
            }

            var info = new SettingsInfo()
            {
                key = ZSettingsKey.GetKeyForPveLevelsDescription(),
                settings = slotSettingsHolder,
            };

            return info;
        }

        /// <summary>
        /// Copies five fields of each item into a ZPveBossSettings, keeps JSON order, and returns
        /// the table under the pve_boss key.
        /// </summary>
        private SettingsInfo ParseBossSettings(JObject section)
        {
            var pveBossSettingsHolder = new ZPveBossTableSettings();
            var itemsSectionArray = section.Value<JArray>("items");
            foreach (var item in itemsSectionArray)
            {
                var pveBossSettings = new ZPveBossSettings();
                pveBossSettings.id = item.Value<string>("id");
                pveBossSettings.bossId = item.Value<string>("boss_id");
                pveBossSettings.power = item.Value<int>("power");
                pveBossSettings.dialogLoseKey = item.Value<string>("dialog_lose");
                pveBossSettings.dialogWinKey = item.Value<string>("dialog_win");

                pveBossSettingsHolder.items.Add(pveBossSettings);
            }

            var info = new SettingsInfo()
            {
                key = ZSettingsKey.GetKeyForPveBossSettings(),
                settings = pveBossSettingsHolder,
            };

            return info;
        }

        /// <summary>
        /// Builds one ZPveLocationSettings per item; the unlock condition is read from the same
        /// item, and the holder is returned under the pve_locations key.
        /// </summary>
        private SettingsInfo ParseLocationsSettings(JObject section)
        {
            var slotSettingsHolder = new ZPveLocationSettingsHolder();
            var itemsSectionArray = section.Value<JArray>("items");
            foreach (var item in itemsSectionArray)
            {
                var slotSettings = new ZPveLocationSettings()
                {
                    idLocation              = item.Value<string>("location_id"),
                    condition               = ParseLocationConditions(item),
                    isContainsNewMap        = item.Value<bool>("unlocks_map")
                };

                slotSettingsHolder.pveLocationSettingsList.Add(slotSettings);
            }

            var info = new SettingsInfo()
            {
                key = ZSettingsKey.GetKeyForPveLocationsDescription(),
                settings = slotSettingsHolder,
            };

            return info;
        }

        /// <summary>
        /// Always returns a combo of two conditions: first a complete-levels condition for this
        /// location, then either a league condition or a power condition.
        /// </summary>
        private ZPveComboUnlockCondition ParseLocationConditions(JToken pveLocationSettingsSection)
        {
            var unlockCondition = new ZPveComboUnlockCondition()
            {
                conditionList = new List<ZIUnlockCondition>(),
            };

            var lvlStart    = pveLocationSettingsSection.Value<int>("levels_from");
            var lvleEnd     = pveLocationSettingsSection.Value<int>("levels_to");

            var list = new List<int>();
            // The range is inclusive: levels_from 6 and levels_to 10 give 6, 7, 8, 9 and 10, while
            // a from value above the to value gives an empty list.
            for (var i = lvlStart; i <= lvleEnd; ++i)
            {
                list.Add(i);
            }

            var completeLevelsCondition = new ZPveCompleteLevelsUnlockCondition()
            {
                locationId          = pveLocationSettingsSection.Value<string>("location_id"),
                levelsToComplete    = list
            };
            unlockCondition.conditionList.Add(completeLevelsCondition);

            var league      = pveLocationSettingsSection.Value<string>("league_to_finish");
            // A dash means no league is required, and the power condition is used instead.
            if (league != "-")
            {
                var reachLeagueTypeCondition = new ZReachLeagueUnlockCondition();
                // The league string must match a ZLeagueSettings.Type member name exactly, because
                // Enum.Parse here is case-sensitive and throws on an unknown or null name.
                reachLeagueTypeCondition.leagueType = (ZLeagueSettings.Type)Enum.Parse(typeof(ZLeagueSettings.Type), league);
                unlockCondition.conditionList.Add(reachLeagueTypeCondition);
            }
            else
            {
                var reachPowerCondition = new ZReachOrbsValueUnlockCondition();
                // firepower_to_finish is read only in the dash case.
                reachPowerCondition.value = pveLocationSettingsSection.Value<int>("firepower_to_finish");
                unlockCondition.conditionList.Add(reachPowerCondition);
            }

            return unlockCondition;
        }

        /// <summary>
        /// Each item sets health percent, xp and gold percent at the slot of its stars value, so a
        /// repeated stars value overwrites the earlier row.
        /// </summary>
        private SettingsInfo ParseStarsSettings(JObject section)
        {
            var slotSettingsHolder = new ZStarsSettings();
            var itemsSectionArray = section.Value<JArray>("items");
            foreach (var item in itemsSectionArray)
            {
                var starsCount = item.Value<int>("stars");

                slotSettingsHolder.healthPercentages[starsCount] = item.Value<float>("healthPercent");
                slotSettingsHolder.xp[starsCount] = item.Value<int>("xp");
                slotSettingsHolder.goldPercentages[starsCount] = item.Value<float>("goldPercent");
            }

            // The stars key comes from the gameplay ZSettingsKey, not the PVE one aliased above,
            // and is built from the PVE mode name.
            var info = new SettingsInfo()
            {
                key = FenriNo.Settings.Gameplay.ZSettingsKey.GetStarsSettingsKey(new string[]{ ZGameplayModeType.PVE.ToString() }),
                settings = slotSettingsHolder,
            };

            return info;
        }
        #endregion // Parse methods

        #region Support methods
        /// <summary>
        /// Only the text boss, in any letter case, gives Boss; every other value gives Normal, and
        /// null throws on ToLower.
        /// </summary>
        private ZPveLevelSettings.Type GetType(string str)
        {
            var type = ZPveLevelSettings.Type.Normal;
            if (str.ToLower() == "boss")
            {
                type = ZPveLevelSettings.Type.Boss;
            }

            return type;
        }

        /// <summary>
        /// Removes spaces and newlines from the reward string, splits it on commas, asks the
        /// factory for each piece, and keeps only the non-null results, in order.
        /// </summary>
        private List<Reward.Common.Settings.ZRewardBaseSettings> GetRewards(string str)
        {
            var rewards = new List<Reward.Common.Settings.ZRewardBaseSettings>();

            var rewardsList =  str.Replace(" ", "").Replace("\n", "").Split(',');
            foreach (var rewardStr in rewardsList)
            {
                var reward = ZRewardSettingsFactory.Create(rewardStr);
                if(reward != null)
                {
                    rewards.Add(reward);
                }
            }

            return rewards;
        }
        #endregion // Support methods
    }
}
