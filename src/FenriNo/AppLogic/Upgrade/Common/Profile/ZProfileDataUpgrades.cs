/*
 * Serializable upgrade state kept in a profile: a list of upgrade entries, each with group, id and
 * start time, plus a map from string keys to integer grades. Clone builds a deep copy, cloning
 * each entry and copying each key string, so the copy can be changed without touching the source.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Upgrade.Common.Settings;


namespace FenriNo.AppLogic.Upgrade.Common.Profile {
    [Serializable]
    public class ZProfileDataUpgrades : ICloneable {
        public List<ZProfileDataUpgradeInfo> items;
        public Dictionary<string, int> grades;


        public ZProfileDataUpgrades() {
            items = new List<ZProfileDataUpgradeInfo>();
            grades = new Dictionary<string, int>();
        }


        public object Clone() {
            ZProfileDataUpgrades clone = new ZProfileDataUpgrades();
            foreach (var item in grades) {
                // Entries with an empty key are left out, so the clone can hold fewer grades than
                // the source.
                if (!string.IsNullOrEmpty(item.Key)) {
                    clone.grades[string.Copy(item.Key)] = item.Value;
                }
            }

            foreach (var item in items) {
                // Null entries stay null, so the cloned list keeps the same count and positions as
                // the source.
                clone.items.Add(item != null ? item.Clone() as ZProfileDataUpgradeInfo : null);
            }
            return clone;
        }
    }


    [Serializable]
    public class ZProfileDataUpgradeInfo : ICloneable {
        public ZUpgradeGroup group;
        public string id;
        public DateTime startTime;


        /// <summary>
        /// A null or empty id becomes string.Empty; group and startTime are value types and are
        /// assigned directly.
        /// </summary>
        public object Clone() {
            return new ZProfileDataUpgradeInfo {
                id = (string.IsNullOrEmpty(id)) ? string.Empty : string.Copy(id),
                group = this.group,
                startTime = this.startTime
            };
        }
    }
}
