/*
 * Maps reward settings objects to localized display strings. It holds the localization keys for
 * popup headers, reward categories and reward names. Two lookup tables, keyed by the reward's
 * exact runtime type, turn a reward into its name or its category. Rewards whose type has no
 * entry, or whose sub-type is not matched, come out as an empty string rather than an error.
 */
using System;
using System.Collections.Generic;

using JalriNor;
using JalriNor.Localization;

using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Client.Localization;

using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Defence.Common.Reward;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.AppLogic.Defence.Client.Localization;
using FenriNo.AppLogic.Shield.Common.Reward;

namespace FenriNo.AppLogic.Reward.Client.Localization 
{
    public static class ZRewardsTextKeys 
    {
        public const string rewardPopupHeaderCommon = "rewards_popup_common_header";
        public const string rewardPopupHeaderEpic = "rewards_popup_epic_header";
        public const string rewardPopupHeaderRare = "rewards_popup_rare_header";

        public const string rewardTypeResources = "reward_type_resources";
        public const string rewardTypeDefence = "reward_type_defence";
        public const string rewardTypePowerUp = "reward_type_power_up";

        public const string rewardGold = "reward_name_gold";
        public const string rewardGem = "reward_name_gem";
        public const string rewardKey = "reward_name_key";
        public const string rewardPowerupHammer = "reward_name_bonus_hammer";
        public const string rewardPowerupBlizzard = "reward_name_bonus_blizzard";
        public const string rewardNameShield = "reward_name_shield";

        /// <summary>
        /// Each entry returns the final localized text, not a key; power-up, defence map and chip
        /// names depend on fields of the reward instance.
        /// </summary>
        private static Dictionary<Type, Func<ZRewardBaseSettings, string>> _typeToRewardNameAccordance = new Dictionary<Type, Func<ZRewardBaseSettings, string>>
        {
            { 
                typeof(ZRewardGoldSettings),
                (reward) => ZLocalization.String(rewardGold)
            },
            { 
                typeof(ZRewardGemSettings),
                (reward) => ZLocalization.String(rewardGem)
            },
            { 
                typeof(ZRewardKeySettings),
                (reward) => ZLocalization.String(rewardKey)
            },
            { 
                typeof(ZRewardPowerUpSettings),
                (reward) => 
                {
                    string result = string.Empty;
                    ZRewardPowerUpSettings rewardPowerUp = reward as ZRewardPowerUpSettings;
                    if (rewardPowerUp != null) 
                    {
                        // Only Hammer and Blizzard are mapped, so any other power-up type leaves
                        // result empty.
                        switch (rewardPowerUp.type) 
                        {
                            case AppLogic.Consumables.Common.Settings.ZGpPowerUpType.Hammer:
                                result = ZLocalization.String(rewardPowerupHammer);
                                break;
                            case AppLogic.Consumables.Common.Settings.ZGpPowerUpType.Blizzard:
                                result = ZLocalization.String(rewardPowerupBlizzard);
                                break;
                        }
                    }

                    return result;
                }
            },
            { 
                typeof(ZRewardDefenceMapSettings),
                (reward) => {
                    string result = string.Empty;
                    ZRewardDefenceMapSettings rewardDefence = reward as ZRewardDefenceMapSettings;
                    if (rewardDefence != null) 
                    {
                        // The name comes from the defence map's rarity, so every map of one rarity
                        // shows the same name.
                        result = ZDefenceTextKeys.GetDefenceMapName(rewardDefence.rarity);
                    }

                    return result;
                }
            },
            { 
                typeof(ZRewardChipSettings),
                (reward) => {
                    string result = string.Empty;
                    ZRewardChipSettings rewardChip = reward as ZRewardChipSettings;
                    if (rewardChip != null) 
                    {
                        // A chip is named after the object it upgrades, found through its
                        // upgradable object key.
                        result = ZUpgradeTextKeys.GetUpgradableObjectName(rewardChip.upgradeChip.upgradableObjectKey);
                    }

                    return result;
                }
            }
        };

        /// <summary>
        /// Entries return keys, which GetRewardTypeLocalizedName then localizes. Gold, gem and key
        /// share the resources category. Chip has no entry here, so chip rewards get an empty
        /// category.
        /// </summary>
        private static Dictionary<Type, Func<ZRewardBaseSettings, string>> _typeToRewardTypeLocalizeKeyAccordance = new Dictionary<Type, Func<ZRewardBaseSettings, string>>
        {
            { 
                typeof(ZRewardGoldSettings),
                (reward) => rewardTypeResources
            },
            { 
                typeof(ZRewardGemSettings),
                (reward) => rewardTypeResources
            },
            { 
                typeof(ZRewardKeySettings),
                (reward) => rewardTypeResources
            },
            { 
                typeof(ZRewardPowerUpSettings),
                (reward) => rewardTypePowerUp
            },
            { 
                typeof(ZRewardDefenceMapSettings),
                (reward) => rewardTypeDefence
            }
        };

        /// <summary>
        /// Matches on reward.GetType() exactly, so a subclass of a mapped settings type finds no
        /// entry and yields empty. A null reward throws when GetType is called.
        /// </summary>
        public static string GetRewardLocalizedName(ZRewardBaseSettings reward)
        {
            string result = string.Empty;

            if (_typeToRewardNameAccordance.ContainsKey(reward.GetType()))
            {
                result = _typeToRewardNameAccordance[reward.GetType()](reward);
            }

            return result;
        }

        public static string GetRewardTypeLocalizedName(ZRewardBaseSettings reward)
        {
            string result = string.Empty;

            string rewardTypeLocalizeKey = string.Empty;
            if (_typeToRewardTypeLocalizeKeyAccordance.ContainsKey(reward.GetType()))
            {
                rewardTypeLocalizeKey = _typeToRewardTypeLocalizeKeyAccordance[reward.GetType()](reward);
            }

            // An empty key is never sent to localization, so unmapped types return an empty
            // string.
            if (!string.IsNullOrEmpty(rewardTypeLocalizeKey))
            {
                result = ZLocalization.String(rewardTypeLocalizeKey);
            }

            return result;
        }
    }
}
