/*
 * Supplies analytics user properties for upgrades. It reports the current grade of each listed
 * upgradable object, plus two totals of upgrades finished, one for the dungeon group and one for
 * the objects (guardians) group. Each call recomputes every value from ZUpgradesManager and
 * ZUpgradeGroupUtility.
 */
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using JalriNor.Global;

namespace FenriNo.AppLogic.Consumables.Client.Analytics
{
    public class ZAnalyticsUserPropertiesProviderUpgrade : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
    {
        /// <summary>
        /// Only these keys are reported; each becomes "upgrade_" plus the key and adds to at most
        /// one group total.
        /// </summary>
        private static List<string> _objectKeys = new List<string>()
        {
            "steal_chance",
            "gold_mine",
            "hero_health",
            "steal_bonus",
            "orb_generator",
            "slime",
            "vader",
            "ork",
            "octopus",
            "poison_slime",
        };

        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public void UpdateUserProperties()
        {
            // The totals are reset before the loop, so repeated calls recompute them instead of
            // adding onto the previous result.
            _values["guardians_upgrades_finished"] = 0;
            _values["dungeon_upgrades_finished"] = 0;
            
            foreach (var objectKey in _objectKeys)
            {
                var parameterName = $"upgrade_{objectKey}";
                var currentGrade = ZUpgradesManager.instance.GetCurrentGrade(objectKey);
                // Grade 1 is treated as zero upgrades done; for example, grade 4 adds 3 to its
                // group total.
                var updatesCount = currentGrade - 1;
                var upgradeGroup = ZUpgradeGroupUtility.GetGroupByKey(objectKey);
                // Keys in any group other than Dungeon or Objects get their per-key property but
                // add to neither total.
                if (upgradeGroup == ZUpgradeGroup.Dungeon)
                {
                    // Values are stored as object, so each total is cast back to int before the
                    // addition.
                    _values["dungeon_upgrades_finished"] = (int)_values["dungeon_upgrades_finished"] + updatesCount;
                }
                else if (upgradeGroup == ZUpgradeGroup.Objects)
                {
                    _values["guardians_upgrades_finished"] = (int)_values["guardians_upgrades_finished"] + updatesCount;
                }
                // The per-key property holds the grade itself, not the upgrade count used for the
                // totals.
                _values[parameterName] = currentGrade;
            }
        }

        public Dictionary<string, object> GetUserProperties()
        {
            return _values;
        }
    }
}
