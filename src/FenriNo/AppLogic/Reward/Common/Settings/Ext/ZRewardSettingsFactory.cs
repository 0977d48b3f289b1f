/*
 * Converts between reward strings such as "gold-10:20" and reward settings objects. Create splits
 * the string on '-', takes the first token as the reward name and passes the whole token array to
 * the matching method in _createMethods. Each of those methods reads its amount range from the
 * last token through ParseRange, and any extra parameter from the second token. GetString goes the
 * other way through _toStringMethods, keyed by runtime type, and writes the chosen amount rather
 * than the range. GetName reuses GetString to recover the name. A new reward kind needs an entry
 * in both tables.
 */
namespace FenriNo.AppLogic.Reward.Common.Settings.Ext
{
    using System;
    using System.Collections.Generic;
    using AppLogic.Defence.Common.Settings;
    using AppLogic.Upgrade.Common.Settings.Ext;
    using FenriNo.Settings.Core;
    using FenriNo.Settings.Ext;
    using JalriNor.Model;

    /// <summary>
    /// Reward settings factory
    /// </summary>
    public static class ZRewardSettingsFactory
    {
        #region const

        /// <summary>
        /// Separates the name, an optional parameter and the amount, as in
        /// "chest-&lt;type&gt;-1:3". Reward names must not contain this character because GetName
        /// takes the first token; defence_map uses an underscore instead.
        /// </summary>
        public const char rewardDelimiter = '-';
        /// <summary>
        /// Separates min and max inside the last token, as in "10:20".
        /// </summary>
        public const char rangeDelimiter = ':';

        #endregion

        #region private data

        /// <summary>
        /// Keyed by the first '-' token. Each entry receives the whole split array, with the name
        /// still at index 0.
        /// </summary>
        private static Dictionary<string, Func<string[], ZRewardBaseSettings>> _createMethods =
            new Dictionary<string, Func<string[], ZRewardBaseSettings>>()
            {
                {ZRewardName.gold, CreateRewardGold},
                {ZRewardName.gem, CreateRewardGem},
                {ZRewardName.key, CreateRewardKey},
                {ZRewardName.powerUp, CreateRewardPowerup},
                {ZRewardName.defenceMap, CreateRewardDefenceMap},
                {ZRewardName.chip, CreateRewardChip},
                {ZRewardName.chest, CreateRewardChest},
                {ZRewardName.shield, CreateRewardShield},
                {ZRewardName.xp, CreateRewardXp},
                {ZRewardName.orb, CreateRewardOrb}
            };

        /// <summary>
        /// Keyed by exact runtime type, so a subclass of a listed settings type has no entry and
        /// formats as an empty string.
        /// </summary>
        private static Dictionary<Type, Func<ZRewardBaseSettings, string>> _toStringMethods =
            new Dictionary<Type, Func<ZRewardBaseSettings, string>>()
            {
                {typeof(ZRewardGoldSettings), ToStringByGold},
                {typeof(ZRewardGemSettings), ToStringByGem},
                {typeof(ZRewardKeySettings), ToStringByKey},
                {typeof(ZRewardPowerUpSettings), ToStringByPowerUp},
                {typeof(ZRewardDefenceMapSettings), ToStringByDefenceMap},
                {typeof(ZRewardChipSettings), ToStringByChip},
                {typeof(ZRewardChestSettings), ToStringByChest},
                {typeof(ZRewardShieldSettings), ToStringByShield},
                {typeof(ZRewardXpSettings), ToStringByXp},
                {typeof(ZRewardOrbSettings), ToStringByOrb}
            };

        #endregion

        #region API methods

        /// <summary>
        /// Returns null for a null or empty string or an unknown name. Example: "gold-10:20" splits
        /// into "gold" and "10:20" and goes to CreateRewardGold. A malformed number makes int.Parse
        /// throw instead of returning null.
        /// </summary>
        public static ZRewardBaseSettings Create(string rewardStr)
        {
            ZRewardBaseSettings reward = null;

            if (false == string.IsNullOrEmpty(rewardStr))
            {
                var strs = rewardStr.Split(rewardDelimiter);
                if (strs.Length > 0)
                {
                    var name = strs[0];
                    if (_createMethods.ContainsKey(name))
                    {
                        reward = _createMethods[name].Invoke(strs);
                    }
                }
            }

            return reward;
        }

        /// <summary>
        /// Writes the single chosen amount v, not a range, so passing the output back to Create
        /// parses min v and max v+1. Null or unlisted types give an empty string.
        /// </summary>
        public static string GetString(ZRewardBaseSettings reward)
        {
            var resultStr = string.Empty;

            if (null != reward &&
                _toStringMethods.ContainsKey(reward.GetType()))
            {
                resultStr = _toStringMethods[reward.GetType()].Invoke(reward);
            }

            return resultStr;
        }

        /// <summary>
        /// Returns the first '-' token of GetString's output, for example "defence_map" for a map
        /// reward. It is empty when GetString is empty.
        /// </summary>
        public static string GetName(ZRewardBaseSettings reward)
        {
            var resultStr = string.Empty;

            var rewardStr = GetString(reward);
            if (false == string.IsNullOrEmpty(rewardStr))
            {
                resultStr = rewardStr.Split(rewardDelimiter)[0];
            }

            return resultStr;
        }

        #endregion

        #region private methods

        /// <summary>
        /// The amount comes from the last token. For example, "gold-5" gives ParseRange min 5 and
        /// max 6.
        /// </summary>
        private static ZRewardGoldSettings CreateRewardGold(string[] strs)
        {
            ZRewardGoldSettings reward = null;

            var range = ParseRange(strs);

            var value = ZRandomUtility.Range(range.min, range.max);

            reward = new ZRewardGoldSettings
            {
                value = value
            };

            return reward;
        }

        private static ZRewardGemSettings CreateRewardGem(string[] strs)
        {
            ZRewardGemSettings reward = null;

            var range = ParseRange(strs);

            var value = ZRandomUtility.Range(range.min, range.max);

            reward = new ZRewardGemSettings
            {
                value = value
            };

            return reward;
        }

        private static ZRewardKeySettings CreateRewardKey(string[] strs)
        {
            ZRewardKeySettings reward = null;

            var range = ParseRange(strs);
            var count = ZRandomUtility.Range(range.min, range.max);

            reward = new ZRewardKeySettings
            {
                count = count
            };

            return reward;
        }

        /// <summary>
        /// Expects "powerup-&lt;type&gt;-&lt;range&gt;": strs[1] is the type and the last token is
        /// the range. With only two tokens both read the same token; with one token, strs[1] throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static ZRewardPowerUpSettings CreateRewardPowerup(string[] strs)
        {
            ZRewardPowerUpSettings reward = null;

            var range = ParseRange(strs);
            var count = ZRandomUtility.Range(range.min, range.max);

            reward = new ZRewardPowerUpSettings
            {
                type = strs[1].ToPowerUpType(),
                count = count
            };

            return reward;
        }

        /// <summary>
        /// strs[1] is resolved to chip settings by key, and ToStringByChip writes that key back
        /// from upgradableObjectKey.
        /// </summary>
        private static ZRewardChipSettings CreateRewardChip(string[] strs)
        {
            ZRewardChipSettings reward = null;

            var range = ParseRange(strs);
            var count = ZRandomUtility.Range(range.min, range.max);

            reward = new ZRewardChipSettings
            {
                upgradeChip = strs[1].ToChipFromKey(),
                count = count
            };

            return reward;
        }

        private static ZRewardDefenceMapSettings CreateRewardDefenceMap(string[] strs)
        {
            ZRewardDefenceMapSettings reward = null;

            var range = ParseRange(strs);
            var count = ZRandomUtility.Range(range.min, range.max);

            // int.Parse throws FormatException if the second token is not a number.
            int rarity = int.Parse(strs[1]);

            // A new id in the "N" form (32 hex digits, no hyphens) is made on every call.
            // GetString does not write it, so the id does not survive a round trip.
            reward = new ZRewardDefenceMapSettings
            {
                map = new ZDefenceMapSealedSettings()
                {
                    id = Guid.NewGuid().ToString("N"),
                    rarity = rarity
                },
                count = count
            };

            return reward;
        }

        private static ZRewardChestSettings CreateRewardChest(string[] strs)
        {
            ZRewardChestSettings reward = null;

            var range = ParseRange(strs);
            var count = ZRandomUtility.Range(range.min, range.max);

            // The chest type is kept here exactly as written, but ToStringByChest lowercases it.
            var type = strs[1];

            reward = new ZRewardChestSettings
            {
                type = type,
                count = count
            };

            return reward;
        }

        private static ZRewardShieldSettings CreateRewardShield(string[] strs)
        {
            ZRewardShieldSettings reward = null;

            var range = ParseRange(strs);

            // The amount is a number of minutes. ToStringByShield writes TotalMinutes cast to int,
            // which drops fractional minutes.
            var value = ZRandomUtility.Range(range.min, range.max);

            reward = new ZRewardShieldSettings
            {
                value = TimeSpan.FromMinutes(value)
            };

            return reward;
        }

        private static ZRewardXpSettings CreateRewardXp(string[] strs)
        {
            ZRewardXpSettings reward = null;

            var range = ParseRange(strs);

            var value = ZRandomUtility.Range(range.min, range.max);

            reward = new ZRewardXpSettings
            {
                value = value
            };

            return reward;
        }

        private static ZRewardOrbSettings CreateRewardOrb(string[] strs)
        {
            ZRewardOrbSettings reward = null;

            var range = ParseRange(strs);

            var value = ZRandomUtility.Range(range.min, range.max);

            reward = new ZRewardOrbSettings
            {
                value = value
            };

            return reward;
        }

        /// <summary>
        /// Reads only the last token. "10:20" gives 10 and 20, "5" gives 5 and 6, and "20:10" gives
        /// 20 and 21, because max is raised to min+1 whenever it is not above min. Anything after a
        /// second ':' is ignored.
        /// </summary>
        static ZRange<int> ParseRange(string[] strs)
        {
            var rangeParams = strs[strs.Length - 1];
            var rgs = rangeParams.Split(rangeDelimiter);

            var min = int.Parse(rgs[0]);
            var max = min;

            if (rgs.Length > 1)
            {
                max = int.Parse(rgs[1]);
            }

            if (max <= min)
                max = min + 1;

            return ZRange<int>.Create(min, max);
        }

        /// <summary>
        /// The as-cast yields null for other types and leaves the empty string; when called through
        /// _toStringMethods the type always matches. A gem reward of 25 produces "gem-25".
        /// </summary>
        private static string ToStringByGem(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var gem = reward as ZRewardGemSettings;
            if (null != gem)
            {
                resultStr = string.Format("{0}{1}{2}",
                    ZRewardName.gem,
                    rewardDelimiter,
                    gem.value);
            }

            return resultStr;
        }

        private static string ToStringByGold(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var gold = reward as ZRewardGoldSettings;
            if (null != gold)
            {
                resultStr = string.Format("{0}{1}{2}",
                    ZRewardName.gold,
                    rewardDelimiter,
                    gold.value);
            }

            return resultStr;
        }

        private static string ToStringByKey(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var key = reward as ZRewardKeySettings;
            if (null != key)
            {
                resultStr = string.Format("{0}{1}{2}",
                    ZRewardName.key,
                    rewardDelimiter,
                    key.count);
            }

            return resultStr;
        }

        private static string ToStringByPowerUp(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var powerUp = reward as ZRewardPowerUpSettings;
            if (null != powerUp)
            {
                // Produces "powerup-<type>-<count>" with the enum name lowercased.
                resultStr = string.Format("{0}{1}{2}{3}{4}",
                    ZRewardName.powerUp,
                    rewardDelimiter,
                    powerUp.type.ToString().ToLower(),
                    rewardDelimiter,
                    powerUp.count);
            }

            return resultStr;
        }

        private static string ToStringByDefenceMap(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var map = reward as ZRewardDefenceMapSettings;
            if (null != map)
            {
                // map.map must be non-null; rarity and count are written, but the map id is not.
                resultStr = string.Format("{0}{1}{2}{3}{4}",
                    ZRewardName.defenceMap,
                    rewardDelimiter,
                    map.map.rarity,
                    rewardDelimiter,
                    map.count);
            }

            return resultStr;
        }

        private static string ToStringByChip(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var chip = reward as ZRewardChipSettings;
            if (null != chip)
            {
                // chip.upgradeChip must be non-null for the key to be read.
                resultStr = string.Format("{0}{1}{2}{3}{4}",
                    ZRewardName.chip,
                    rewardDelimiter,
                    chip.upgradeChip.upgradableObjectKey,
                    rewardDelimiter,
                    chip.count);
            }

            return resultStr;
        }

        private static string ToStringByChest(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var chest = reward as ZRewardChestSettings;
            if (null != chest)
            {
                resultStr = string.Format("{0}{1}{2}{3}{4}",
                    ZRewardName.chest,
                    rewardDelimiter,
                    chest.type.ToLower(),
                    rewardDelimiter,
                    chest.count);
            }

            return resultStr;
        }
        
        private static string ToStringByShield(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var shield = reward as ZRewardShieldSettings;
            if (null != shield)
            {
                resultStr = string.Format("{0}{1}{2}",
                    ZRewardName.shield,
                    rewardDelimiter,
                    (int)shield.value.TotalMinutes);
            }

            return resultStr;
        }

        private static string ToStringByXp(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var xp = reward as ZRewardXpSettings;
            if (null != xp)
            {
                resultStr = string.Format("{0}{1}{2}",
                    ZRewardName.xp,
                    rewardDelimiter,
                    xp.value);
            }

            return resultStr;
        }

        private static string ToStringByOrb(ZRewardBaseSettings reward)
        {
            string resultStr = string.Empty;
            var orb = reward as ZRewardOrbSettings;
            if (null != orb)
            {
                resultStr = string.Format("{0}{1}{2}",
                    ZRewardName.orb,
                    rewardDelimiter,
                    orb.value);
            }

            return resultStr;
        }
        #endregion
    }
}
