/*
 * Extension methods mapping an upgradable object key to its ability name, to a new chip with
 * rarity, or to a rarity alone, all backed by two static tables keyed by the ZUpgradableObjectKey
 * constants. Null, empty or unlisted keys get a fallback: an empty ability name, a null chip, or
 * Common rarity.
 */
using System.Collections.Generic;


namespace FenriNo.AppLogic.Upgrade.Common.Settings.Ext {
    public static class StringExt {
        public static string GetAbilityName(this string objectKey) {
            // An empty result means the key is null, empty or unlisted; listed keys always map to
            // a non-empty ability name.
            if (string.IsNullOrEmpty(objectKey) || !_objectAbilityAccordance.ContainsKey(objectKey)) {
                return string.Empty;
            }

            return _objectAbilityAccordance[objectKey];
        }


        public static ZUpgradeChipSettings ToChipFromKey(this string objectKey) {
            ZUpgradeChipSettings chip = null;
            // A new chip object is built on each call, so callers may change it without affecting
            // the table or other callers.
            if (!string.IsNullOrEmpty(objectKey) && _upgradableObjectsRarities.ContainsKey(objectKey)) {
                chip = new ZUpgradeChipSettings {
                    upgradableObjectKey = objectKey,
                    rarity = _upgradableObjectsRarities[objectKey]
                };
            }

            return chip;
        }


        /// <summary>
        /// Common is also the fallback, so a Common result does not prove the key is listed;
        /// ToChipFromKey returning non-null does.
        /// </summary>
        public static ZChipRarity GetChipRarity(this string objectKey) {
            if (string.IsNullOrEmpty(objectKey) || !_upgradableObjectsRarities.ContainsKey(objectKey)) {
                return ZChipRarity.Common;
            }

            return _upgradableObjectsRarities[objectKey];
        }


        /// <summary>
        /// Each of the ten listed keys maps to one ability; five share damage and two share orb.
        /// </summary>
        static Dictionary<string, string> _objectAbilityAccordance = new Dictionary<string, string>() {
            {ZUpgradableObjectKey.ork, ZUpgradeAbilityName.damage},
            {ZUpgradableObjectKey.vader, ZUpgradeAbilityName.damage},
            {ZUpgradableObjectKey.slime, ZUpgradeAbilityName.damage},
            {ZUpgradableObjectKey.octopus, ZUpgradeAbilityName.damage},
            {ZUpgradableObjectKey.poisonSlime, ZUpgradeAbilityName.damage},
            {ZUpgradableObjectKey.heroHealth, ZUpgradeAbilityName.health},
            {ZUpgradableObjectKey.goldGenerator, ZUpgradeAbilityName.gold},
            {ZUpgradableObjectKey.orbsGenerator, ZUpgradeAbilityName.orb},
            {ZUpgradableObjectKey.orbBooster, ZUpgradeAbilityName.orb},
            {ZUpgradableObjectKey.baseOrbProbability, ZUpgradeAbilityName.chance},
        };


        /// <summary>
        /// Holds the same ten keys as the ability table. A key added to only one table gets
        /// fallbacks from the methods that read the other.
        /// </summary>
        static Dictionary<string, ZChipRarity> _upgradableObjectsRarities = new Dictionary<string, ZChipRarity>() {
            {ZUpgradableObjectKey.slime, ZChipRarity.Common},
            {ZUpgradableObjectKey.ork, ZChipRarity.Rare},
            {ZUpgradableObjectKey.vader, ZChipRarity.Common},
            {ZUpgradableObjectKey.poisonSlime, ZChipRarity.Epic},
            {ZUpgradableObjectKey.octopus, ZChipRarity.Rare},
            {ZUpgradableObjectKey.heroHealth, ZChipRarity.Epic},
            {ZUpgradableObjectKey.goldGenerator, ZChipRarity.Common},
            {ZUpgradableObjectKey.orbsGenerator, ZChipRarity.Common},
            {ZUpgradableObjectKey.orbBooster, ZChipRarity.Rare},
            {ZUpgradableObjectKey.baseOrbProbability, ZChipRarity.Epic},
        };
    }
}
