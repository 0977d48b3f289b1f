/*
 * Parses the JSON section named upgrade into a ZUpgradeTableSettings wrapped in a SettingsInfo
 * stored under the upgrades key. parseMethods maps that section name to ParseUpgradeTableSettings.
 * That method passes each element of the items array to ParseUpgradeSettings, which maps the
 * element's fields onto one ZUpgradeSettings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Settings.Common;


namespace FenriNo.AppLogic.Upgrade.Common.Settings.Ext {
    public class ZUpgradeSettingsConvertor : ZJsonBaseSettingsConvertor {
        protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods {
            get {
                // A new dictionary is built on each read of the property.
                return new Dictionary<string, Func<JObject, SettingsInfo>>() {
                    {"upgrade", ParseUpgradeTableSettings}
                };
            }
        }


        SettingsInfo ParseUpgradeTableSettings(JObject section) {
            ZUpgradeTableSettings upgradeTableSettings = new ZUpgradeTableSettings();
            // Items are appended in JSON array order, which is the order that GetUpgrade searches
            // when looking up by id.
            foreach (JToken item in section.Value<JArray>("items")) {
                ZUpgradeSettings upgradeSettings = ParseUpgradeSettings(item.ToObject<JObject>());
                upgradeTableSettings.items.Add(upgradeSettings);
            }
            
            SettingsInfo info = new SettingsInfo() { 
                key = ZSettingsKey.GetKeyForUpgradeTableSettings(), 
                settings = upgradeTableSettings 
            };
            
            return info;
        }


        ZUpgradeSettings ParseUpgradeSettings(JObject section) {
            // JSON names differ from field names: price_for_finish fills gemsToComplete, price
            // fills goldToStart, chips fills chipsCount and target fills targetObjectKey. duration
            // is whole minutes, so 90 becomes 1 hour 30 minutes.
            ZUpgradeSettings upgradeSettings = new ZUpgradeSettings {
                id = section.Value<string>("id"),
                group = ConvertToUpgradeGroup(section.Value<string>("group")),
                gemsToComplete = section.Value<int>("price_for_finish"),
                goldToStart = section.Value<int>("price"),
                duration = TimeSpan.FromMinutes(section.Value<int>("duration")),
                grade = section.Value<int>("grade"),
                chipsCount = section.Value<int>("chips"),
                targetObjectKey = section.Value<string>("target")
            };

            return upgradeSettings;
        }


        static ZUpgradeGroup ConvertToUpgradeGroup(string group) {
            ZUpgradeGroup upgradeGroup;
            // Only the exact lowercase string objects maps to Objects; anything else, including
            // null or a capitalized Objects, becomes Dungeon.
            if (group == "objects") {
                upgradeGroup = ZUpgradeGroup.Objects;
            }
            else {
                upgradeGroup = ZUpgradeGroup.Dungeon;
            }
            
            return upgradeGroup;
        }
    }
}
