/*
 * Converts the dungeon's JSON settings sections into typed settings objects. parseMethods maps
 * four section names to private parsers. Each parser walks the section's "tables" array and fills
 * a grade-keyed dictionary with one entry per row. It then wraps the result in a SettingsInfo
 * whose key comes from the matching ZSettingsKey method, the same type-to-key pairing ZSettingsKey
 * declares by attribute.
 */
namespace FenriNo.AppLogic.Dungeon.Common.Settings.Ext
{
	using System;
	using System.Collections.Generic;
    using FenriNo.AppLogic.Settings.Common;
    using Newtonsoft.Json.Linq;
    using FenriNo.Settings.Core;
    using ZSettingsKey = FenriNo.AppLogic.Dungeon.Common.Settings.ZSettingsKey;


	/// <summary>
	/// Extension of the json setting convertor.
	/// </summary>
	public class ZDungeonSettingsConvertor : ZJsonBaseSettingsConvertor
    {
		/// <summary>
		/// Gets parse functions.
		/// </summary>
		protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
        {
            get
            {
                // A new dictionary is built on every read; adding a section needs both an entry
                // here and a parser returning SettingsInfo.
                Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
                    = new Dictionary<string, Func<JObject, SettingsInfo>>();

                // Orbs generator table setting
                parseMethods.Add("orbs_generator_grades", ParseOrbsGeneratorTableSettings);

                // Orb booster table setting
                parseMethods.Add("orb_booster_grades", ParseOrbBoosterSettings);

                // Gold generator table setting
                parseMethods.Add("gold_generator_grades", ParseGoldGeneratorTableSettings);

                // Base orb probability
                parseMethods.Add("base_orb_probability_grades", ParseOrbProbabilitySettings);

                return parseMethods;
            }
        }


		/// <summary>
		/// Parses the section for settings info.
		/// </summary>
		/// <param name="section">Section to parse.</param>
		/// <returns>Settings info parsed.</returns>
		private SettingsInfo ParseOrbsGeneratorTableSettings(JObject section)
        {
            ZOrbsGeneratorTableSettings settings
                = new ZOrbsGeneratorTableSettings();

            // If the section has no "tables" property this yields null and the foreach throws, so
            // every section must carry the array; an empty array gives settings with no grades.
            var tables = ((JToken)section).Value<JArray>("tables");
            foreach (var table in tables)
            {
                // A missing row field reads as 0 through Value<int>, so a row without "grade"
                // lands under grade 0.
                int grade = table.Value<int>("grade");
                int minValue = table.Value<int>("min_value");
                int maxValue = table.Value<int>("max_value");
				// The duration is given in whole minutes: 90 becomes TimeSpan.FromMinutes(90), one
				// hour thirty.
				int durationMinutes = table.Value<int>("duration");

				// min_value and max_value are copied without checking that min is not above max.
				ZOrbsGeneratorSettings colorSettings = new ZOrbsGeneratorSettings()
				{
					duration = TimeSpan.FromMinutes(durationMinutes),
					valuesRange = new ZRange<int>() { min = minValue, max = maxValue }
				};

                // Indexer assignment means a repeated grade keeps only its last row instead of
                // throwing.
                settings.grades[grade] = colorSettings;
            }

            return new SettingsInfo()
            {
                key = ZSettingsKey.GetKeyForOrbsGenerator(),
                settings = settings
            };
        }


		/// <summary>
		/// Parses the section for settings info.
		/// </summary>
		/// <param name="section">Section to parse.</param>
		/// <returns>Settings info parsed.</returns>
		private SettingsInfo ParseGoldGeneratorTableSettings(JObject section)
        {
            ZGoldGeneratorTableSettings settings
                = new ZGoldGeneratorTableSettings();

            var tables = ((JToken)section).Value<JArray>("tables");
            foreach (var table in tables)
            {
                int grade = table.Value<int>("grade");
                int goldValue = table.Value<int>("gold");
				int durationMinutes = table.Value<int>("duration");

				ZGoldGeneratorSettings colorSettings = new ZGoldGeneratorSettings()
				{
					duration = TimeSpan.FromMinutes(durationMinutes),
					value = goldValue
				};

                settings.grades[grade] = colorSettings;
            }

            // Gold rows give a single gold value per grade rather than a range, and the result is
            // stored under "gold_generator".
            return new SettingsInfo()
            {
                key = ZSettingsKey.GetKeyForGoldGenerator(),
                settings = settings
            };
        }


		/// <summary>
		/// Parses the section for settings info.
		/// </summary>
		/// <param name="section">Section to parse.</param>
		/// <returns>Settings info parsed.</returns>
		private SettingsInfo ParseOrbProbabilitySettings(JObject section)
		{
			ZBaseOrbProbabilitySettings settings
				= new ZBaseOrbProbabilitySettings();

			var tables = ((JToken)section).Value<JArray>("tables");
			foreach (var table in tables)
			{
				int grade = table.Value<int>("grade");
				// The probability is stored as read, with no range check against 0 to 1.
				float probability = table.Value<float>("probability");

				settings.grades[grade] = probability;
			}

			return new SettingsInfo()
			{
				key = ZSettingsKey.GetKeyForOrbProbability(),
				settings = settings
			};
		}


		/// <summary>
		/// Parses the section for settings info.
		/// </summary>
		/// <param name="section">Section to parse.</param>
		/// <returns>Settings info parsed.</returns>
		private SettingsInfo ParseOrbBoosterSettings(JObject section)
		{
			ZOrbBoosterSettings settings
				= new ZOrbBoosterSettings();

			var tables = ((JToken)section).Value<JArray>("tables");
			foreach (var table in tables)
			{
				int grade = table.Value<int>("grade");
				int boosterValue = table.Value<int>("booster");

				// Each grade maps straight to its integer booster value, with no nested settings
				// object as in the generator tables.
				settings.grades[grade] = boosterValue;
			}

			return new SettingsInfo()
			{
				key = ZSettingsKey.GetKeyForOrbBooster(),
				settings = settings
			};
		}
    }
}
