/*
 * Holds a chip progress value type with an all-zero empty instance, the settings key under which
 * the upgrade table is stored, and a plain record of an upgradable object's key, group and grade.
 */
using System;
using FenriNo.AppLogic.Settings.Common;


namespace FenriNo.AppLogic.Upgrade.Common.Settings {
    [Serializable]
    public struct ZChipProgress {
        public int availableChips;
        public int requiredChips;
        public float value;
        public int upgradeGrade;


        public static ZChipProgress empty {
            get {
                // A new zeroed value is returned on each get, equal to default(ZChipProgress).
                return new ZChipProgress {
                    availableChips = 0,
                    requiredChips = 0,
                    value = 0.0f,
                    upgradeGrade = 0
                };
            }
        }
    }
    

    [ZAttSettingsKeyClass]
    public static class ZSettingsKey {
        [ZAttSettingsKeyMethod(typeof(ZUpgradeTableSettings))]
        public static string GetKeyForUpgradeTableSettings(object[] args = null) {
            return "upgrades";
        }
    }


    [Serializable]
    public class ZUpgradableObjectSettings {
        public string key;
        public ZUpgradeGroup group;
        public int grade;
    }
}
