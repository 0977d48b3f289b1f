/*
 * Maps upgradable object keys to upgrade groups through one static table, looked up in both
 * directions.
 */
using System.Collections.Generic;
using System.Linq;


namespace FenriNo.AppLogic.Upgrade.Common.Settings.Ext {
    public static class ZUpgradeGroupUtility {
        public static IEnumerable<string> GetKeysByGroup(ZUpgradeGroup group) {
            // Returns a lazy query over the table keys that is evaluated each time it is
            // enumerated. Example: Objects yields the five keys slime, ork, vader, poison_slime
            // and octopus.
            return _upgradableObjectsGroups.Keys.Where((y)=> _upgradableObjectsGroups[y] == group);
        }


        public static ZUpgradeGroup GetGroupByKey(string objectKey) {
            // Null, empty or unlisted keys fall back to Dungeon, so a Dungeon result does not
            // prove the key is listed.
            if (string.IsNullOrEmpty(objectKey) || !_upgradableObjectsGroups.ContainsKey(objectKey)) {
                return ZUpgradeGroup.Dungeon;
            }

            return _upgradableObjectsGroups[objectKey];
        }
        
        /// <summary>
        /// Five keys belong to Objects and five to Dungeon; GetKeysByGroup returns only keys listed
        /// here.
        /// </summary>
        static Dictionary<string, ZUpgradeGroup> _upgradableObjectsGroups = new Dictionary<string, ZUpgradeGroup>() {
            {ZUpgradableObjectKey.slime, ZUpgradeGroup.Objects},
            {ZUpgradableObjectKey.ork, ZUpgradeGroup.Objects},
            {ZUpgradableObjectKey.vader, ZUpgradeGroup.Objects},
            {ZUpgradableObjectKey.poisonSlime, ZUpgradeGroup.Objects},
            {ZUpgradableObjectKey.octopus, ZUpgradeGroup.Objects},
            {ZUpgradableObjectKey.heroHealth, ZUpgradeGroup.Dungeon},
            {ZUpgradableObjectKey.goldGenerator, ZUpgradeGroup.Dungeon},
            {ZUpgradableObjectKey.orbsGenerator, ZUpgradeGroup.Dungeon},
            {ZUpgradableObjectKey.orbBooster, ZUpgradeGroup.Dungeon},
            {ZUpgradableObjectKey.baseOrbProbability, ZUpgradeGroup.Dungeon},
        };
    }
}
