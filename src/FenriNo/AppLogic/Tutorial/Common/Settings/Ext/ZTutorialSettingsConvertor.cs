/*
 * Maps the "tutorial" settings section to a parser that reads the section's "items" JSON array as
 * an ordered list of step-name strings. The parser wraps the resulting ZTutorialSettings in a
 * SettingsInfo keyed by the tutorial settings key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Tutorial.Common.Settings;

namespace FenriNo.AppLogic.Tutorial.Common.Settings.Ext
{
    public class ZTutorialSettingsConvertor : ZJsonBaseSettingsConvertor
    {
        protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods {
            get {
                // A new dictionary is built on every read of this property, so callers never share
                // or mutate one instance.
                return new Dictionary<string, Func<JObject, SettingsInfo>>() {
                    {"tutorial", ParseTutorialSettings},
                };
            }
        }

        private SettingsInfo ParseTutorialSettings(JObject section) {
            var settings = new ZTutorialSettings();

            // Array order is kept, so for items ["a","b"] steps[0] is "a" and steps[1] is "b".
            JArray items = section.Value<JArray>("items");

            foreach (var item in items) {
                settings.steps.Add(item.ToObject<string>());
            }

            // The key comes from the same lookup that the settings-key attribute registers, so
            // parsed data and key declaration stay in step.
            return new SettingsInfo() {key = ZSettingsKey.GetKeyForTutorial(), settings = settings};
        }

    }
}
