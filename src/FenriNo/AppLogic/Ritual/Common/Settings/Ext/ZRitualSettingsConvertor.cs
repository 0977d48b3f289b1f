/*
 * Parses three JSON settings sections into settings objects, each wrapped in a SettingsInfo with
 * its key. The parseMethods map connects each section name to the method that parses it: "ritual"
 * to a per-ritual-number table, "ritual_total" to a table of total-orb ranges, and "ritual_slots"
 * to per-slot unlock conditions. Each parser walks its JSON array item by item and builds one
 * object for the whole section.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Settings.Core;
using FenriNo.Settings.Ext;

namespace FenriNo.AppLogic.Ritual.Common.Settings.Ext
{
    public class ZRitualSettingsConvertor : ZJsonBaseSettingsConvertor
    {
        /// <summary>
        /// A new dictionary is built each time the property is read, so changes to the returned map
        /// are not kept.
        /// </summary>
        protected override Dictionary<string, System.Func<JObject, SettingsInfo>> parseMethods
        {
            get
            {
                return new Dictionary<string, System.Func<JObject, SettingsInfo>>()
                {
                    { "ritual", this.ParseRitualSettings },
                    { "ritual_total", this.ParseRitualTotalSettings },
                    { "ritual_slots", this.ParseOrbSlotsUnlockSettings }
                };
            }
        }

        /// <summary>
        /// Builds the table of settings keyed by ritual number from the "items" array.
        /// </summary>
        private SettingsInfo ParseRitualSettings(JObject section)
        {
            ZRitualTableSettings settings = new ZRitualTableSettings();

            foreach (var v in section.Value<JArray>("items"))
            {
                ZRitualSettings s = new ZRitualSettings
                {
                    duration = TimeSpan.FromMinutes(v.Value<int>("duration")),
                    gems = v.Value<int>("gems")
                };

                // Dictionary.Add throws when two items share the same "number", which makes
                // parsing fail.
                settings.numbers.Add(v.Value<int>("number"), s);
            }

            SettingsInfo info = new SettingsInfo() {
                key = ZSettingsKey.GetKeyForRitualTableSettings(),
                settings = settings
            };

            return info;
        }

        /// <summary>
        /// Builds a list of items, each pairing a total range with ritual settings, from the
        /// "items" array.
        /// </summary>
        private SettingsInfo ParseRitualTotalSettings(JObject section)
        {
            ZRitualTotalOrbTableSettings settings = new ZRitualTotalOrbTableSettings();

            // example: "gems": 1200, "rarity": "common", "duration": 60, "total_range": { "min": "0",  "max": "1800" }  
            foreach (var v in section.Value<JArray>("items"))
            {
                // Each item reads min and max from its nested "total_range" object as ints.
                ZRange<int> range = new ZRange<int>
                {
                    min = v.Value<JToken>("total_range").Value<int>("min"),
                    max = v.Value<JToken>("total_range").Value<int>("max")
                };
                ZRitualSettings s = new ZRitualSettings
                {
                    duration = TimeSpan.FromMinutes(v.Value<int>("duration")),
                    gems = v.Value<int>("gems")
                };
                ZRitualTotalOrbTableSettings.Item item = new ZRitualTotalOrbTableSettings.Item
                {
                    range = range,
                    settings = s
                };

                // Items are kept in JSON order, which the lookup extension relies on when it picks
                // the first matching range.
                settings.items.Add(item);
            }

            SettingsInfo info = new SettingsInfo()
            {
                key = ZSettingsKey.GetKeyForRitualTotalOrbTableSettings(),
                settings = settings
            };

            return info;
        }

        /// <summary>
        /// Builds the map of unlock conditions keyed by slot index from the "unlock_conditions"
        /// array.
        /// </summary>
        private SettingsInfo ParseOrbSlotsUnlockSettings(JObject section)
        {
            // "ritual_slots": { "enable": true, "unlock_conditions": [  {  "index": 0, "condition": "ent:automerge_completed(1)" }, ...
            ZOrbSlotsUnlockSettings settings = new ZOrbSlotsUnlockSettings();

            foreach (var v in section.Value<JArray>("unlock_conditions"))
            {
                // get slot index
                int index = v.Value<int>("index");

                // get condition
                string condition = v.Value<string>("condition");

                // Entries with a missing or empty condition are skipped, so those slots get no
                // entry in the map.
                if (string.IsNullOrEmpty(condition) == false)
                {
                    var item = condition.ToUnlockCondition();
                    // The indexer assignment overwrites, so when an index repeats, the last
                    // condition in the array wins.
                    settings.slotsConditions[index] = item;
                }
            }

            SettingsInfo info = new SettingsInfo()
            {
                key = ZSettingsKey.GetKeyForRitualSlotsUnlockSettings(),
                settings = settings
            };

            return info;
        }
    }
}
