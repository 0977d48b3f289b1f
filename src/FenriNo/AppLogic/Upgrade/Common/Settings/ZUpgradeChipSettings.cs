/*
 * Chip descriptor pairing a rarity with an upgradable object key; Clone returns an independent
 * copy and turns a null or empty key into string.Empty.
 */
using System;


namespace FenriNo.AppLogic.Upgrade.Common.Settings {
    [Serializable]
    public class ZUpgradeChipSettings : ICloneable {
        public ZChipRarity rarity;
        public string upgradableObjectKey;
        
        
        public object Clone() {
            return new ZUpgradeChipSettings {
                rarity = rarity,
                upgradableObjectKey = (string.IsNullOrEmpty(upgradableObjectKey)) ? string.Empty : string.Copy(upgradableObjectKey)
            };
        }
    }
}
