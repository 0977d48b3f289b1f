/*
 * Turns JSON sections into typed gameplay settings objects, each wrapped in a SettingsInfo with
 * its settings key. The parseMethods table maps string keys to one parser each; every parser walks
 * the section's "items" array and fills a fresh settings object. The grades parser hands each
 * item's "grades" array to ParseGradesArray, which turns the item's name into a settings type name
 * through ConvertRoomObjectKeyToTypeFullName. The parsers keep no state between calls, so each
 * call returns a new object.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using ZSettingsKey = FenriNo.Settings.Gameplay.ZSettingsKey;
using Newtonsoft.Json.Linq;

namespace FenriNo.Gameplay.Common.Settings.Ext
{
    public class ZGameplaySettingsConvertor : ZJsonBaseSettingsConvertor
    {
        /// <summary>
        /// The expression body builds a new dictionary on every access.
        /// </summary>
        protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods => new Dictionary<string, Func<JObject, SettingsInfo>>
        {
            { "stars", ParseStarsSettings },
            { "room_object_grades", ParseRoomObjectGrades },
            { "smart_orb_stealing", ParseSmartOrbStealing }
        };

        private SettingsInfo ParseStarsSettings(JObject section)
        {
            var stars = new ZStarsSettings();

            var items = section.Value<JArray>("items");
            foreach (var item in items)
            {
                var starsValue = item.Value<int>("stars");
                // The item's stars value is the index into all four tables, so each row fills one
                // slot in each, and a repeated stars value writes over the earlier row's slot. For
                // example, stars 3 with xp 40 sets xp[3] to 40.
                stars.healthPercentages[starsValue] = item.Value<float>("healthPercent");
                stars.xp[starsValue] = item.Value<int>("xp");
                stars.goldPercentages[starsValue] = item.Value<float>("goldPercent");
                stars.orbProbability[starsValue] = item.Value<float>("orbProbability");
            }

            return new SettingsInfo
            {
                key = ZSettingsKey.GetStarsSettingsKey(),
                settings = stars
            };
        }

        private SettingsInfo ParseRoomObjectGrades(JObject section)
        {
            var grades = new ZGradeRoomObjectTableSettings();

            var items = section.Value<JArray>("items");
            foreach (var item in items)
            {
                // The item's name picks the settings type for every grade entry beneath it, and
                // the entries are appended in file order.
                var objectTypeKey = item.Value<string>("name");
                var gradeSettingsList = ParseGradesArray(objectTypeKey, item);
                grades.items.AddRange(gradeSettingsList);
            }

            return new SettingsInfo
            {
                key = ZSettingsKey.GetRoomObjectGradesSettingsKey(),
                settings = grades
            };
        }

        private SettingsInfo ParseSmartOrbStealing(JObject section)
        {
            var smartOrbSetiings = new ZSmartOrbStealingSettings();

            var items = section.Value<JArray>("items");
            foreach (var item in items)
            {
                var spinIndex = item.Value<int>("spin");
                var probability = item.Value<float>("probability");
                // The keys are spin indices, which GetProbability in ZSmartOrbStealingSettingsExt
                // later looks up.
                smartOrbSetiings.probabilities.Add(spinIndex, probability);
            }

            return new SettingsInfo
            {
                key = ZSettingsKey.GetSmartOrbStealingSettingsKey(),
                settings = smartOrbSetiings
            };
        }

        private List<ZGradeRoomObjectSettings> ParseGradesArray(string name, JToken section)
        {
            var list = new List<ZGradeRoomObjectSettings>();

            var items = section.Value<JArray>("grades");
            foreach (var item in items)
            {
                // One settings object per entry: the type comes from the owning item's name, the
                // grade from the entry.
                var gradeSettings = new ZGradeRoomObjectSettings
                {
                    type = ConvertRoomObjectKeyToTypeFullName(name),
                    grade = item.Value<int>("grade")
                };
                var gradeStrKey = item.Value<string>("key");
                // Key "health" adds a health modifier and "attack" a damage modifier, both taking
                // the entry's integer value. Any other key still adds the grade entry but attaches
                // no modifier from it. For example, name "ork" with grade 2, key "attack" and
                // value 5 gives ZMonsterOrkSettings' full name, grade 2 and a damage modifier of
                // 5.
                if (gradeStrKey == "health")
                {
                    var gradeModifier = new ZGradeHealthModifierSettings
                    {
                        value = item.Value<int>("value"),
                    };
                    gradeSettings.modifiers.Add(gradeModifier);
                }

                if (gradeStrKey == "attack")
                {
                    var gradeModifier = new ZGradeDamageModifierSettings
                    {
                        value = item.Value<int>("value"),
                    };
                    gradeSettings.modifiers.Add(gradeModifier);
                }

                list.Add(gradeSettings);
            }

            return list;
        }

        /// <summary>
        /// Maps a JSON object key to the full name of the matching settings type by exact,
        /// case-sensitive string match. Any other key matches no case, so fullName keeps its
        /// initial value.
        /// </summary>
        private static string ConvertRoomObjectKeyToTypeFullName(string roomObjectKey)
        {
            var fullName = "";

            switch (roomObjectKey)
            {
                case "ork":
                    fullName = typeof(ZMonsterOrkSettings).FullName;
                    break;
                case "octopus":
                    fullName = typeof(ZMonsterOctopusSettings).FullName;
                    break;
                case "slime":
                    fullName = typeof(ZMonsterSlimeSettings).FullName;
                    break;
                case "vader":
                    fullName = typeof(ZMonsterVaderSettings).FullName;
                    break;
                case "poison_slime":
                    fullName = typeof(ZMonsterPoisonSlimeSettings).FullName;
                    break;
                case "hero":
                    fullName = typeof(ZHeroSettings).FullName;
                    break;
                case "fire_trap":
                    fullName = typeof(ZObstacleFireTrapSettings).FullName;
                    break;
                case "thorn_trap":
                    fullName = typeof(ZObstacleThornTrapSettings).FullName;
                    break;
                case "fireball_cannon":
                    fullName = typeof(ZObstacleFireBallCanonSettings).FullName;
                    break;                    
            }

            return fullName;
        }
    }
}
