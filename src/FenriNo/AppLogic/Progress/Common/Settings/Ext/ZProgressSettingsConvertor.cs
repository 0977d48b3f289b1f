/*
 * Builds level progression settings from JSON. The parseMethods table maps the "levels" section
 * name to ParseLevelProgressSettings. That method reads each element of the section's "items"
 * array into a ZLevelSettings and returns the whole list under the progress settings key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Settings.Profile;
using ZSettingsKey = FenriNo.Common.Settings.Profile.ZSettingsKey;

namespace FenriNo.AppLogic.Progress.Common.Settings.Ext
{
    public class ZProgressSettingsConvertor : FenriNo.AppLogic.Settings.Common.ZJsonBaseSettingsConvertor
    {
        protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
        {
            get
            {
                // A new dictionary is built on every read, and "levels" is its only entry.
                return new Dictionary<string, Func<JObject, SettingsInfo>>() {
                    { "levels", ParseLevelProgressSettings },
                };
            }
        }

        private SettingsInfo ParseLevelProgressSettings(JObject section)
        {
            var levelSettings = new ZProgressSettings();
            // Entries are appended in array order, so the list follows the JSON order rather than
            // the level numbers.
            foreach (var levelSection in section.Value<JArray>("items"))
            {
                var levelSetting = new ZLevelSettings() {
                    value = levelSection.Value<int>("level"),
                    xp = levelSection.Value<int>("xp"),
                    keys = levelSection.Value<int>("keys"),
                    gems = levelSection.Value<int>("gems"),
                };

                levelSettings.levels.Add(levelSetting);
            }

            // GetKeyForProgress is called with its default argument, so the key is always
            // "level_progress".
            return new ZJsonBaseSettingsConvertor.SettingsInfo() {
                key = ZSettingsKey.GetKeyForProgress(),
                settings = levelSettings,
            };
        }
    }
}
