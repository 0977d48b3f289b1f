/*
 * Turns the "leagues_bot" JSON section into a ZLeaguesBotHolderSettings. The parseMethods map
 * sends that section to ParseLeagueBotSettings, which walks the "items" array and builds one
 * ZLeagueBotSettings per element. The two helper parsers turn the league and behaviour strings
 * into values for those settings. The filled holder is returned paired with the key from
 * ZBotLeagueSettingsKey.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Bot.League.Common.Settings;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Settings.Core;
using ZLeagueBotSettings = FenriNo.AppLogic.Bot.League.Common.Settings.ZLeagueBotSettings;
using ZLeaguesBotHolderSettings = FenriNo.AppLogic.Bot.League.Common.Settings.ZLeaguesBotHolderSettings;

namespace FenriNo.AppLogic.Bot.Common.League.Settings.Ext
{
    public class ZBotLeagueSettingsConvertor : ZJsonBaseSettingsConvertor
    {
        /// <summary>
        /// A new dictionary is built on every read; its "leagues_bot" entry equals the string
        /// returned by GetKeyForLeaguesBotHolderSettings.
        /// </summary>
        protected override Dictionary<string, Func<JObject, ZJsonBaseSettingsConvertor.SettingsInfo>> parseMethods
        {
            get
            {
                return new Dictionary<string, Func<JObject, ZJsonBaseSettingsConvertor.SettingsInfo>>
                {
                    { "leagues_bot", ParseLeagueBotSettings }
                };
            }
        }

        private ZJsonBaseSettingsConvertor.SettingsInfo ParseLeagueBotSettings(JObject section)
        {
            ZLeaguesBotHolderSettings leagueBotHolderSettings = new ZLeaguesBotHolderSettings();

            // Entries are appended in the same order as the array elements, so the list index
            // mirrors the JSON order.
            foreach (var item in section.Value<JArray>("items"))
            {
                ZLeagueBotSettings leagueBotSettings = new ZLeagueBotSettings
                {
                    leagueId = ParseLeagueName(item.Value<string>("league_id")),
                    behaviourType = ParseBotBehaviour(item.Value<string>("behaviour_type")),
                    actionTimeRange = ZRange<int>.Create(item.Value<int>("action_time_min"), item.Value<int>("action_time_max")),
                    chanceRateIncrease = item.Value<float>("chance_rate_increase"),
                    chanceRateDecrease = item.Value<float>("chance_rate_decrease"),
                    chanceRateStable = item.Value<float>("chance_rate_stable"),
                    rangeRatingIncrement = ZRange<int>.Create(item.Value<int>("increment_min"), item.Value<int>("increment_max")),
                    rangeRatingDecrement = ZRange<int>.Create(item.Value<int>("decrement_min"), item.Value<int>("decrement_max")),
                };

                leagueBotHolderSettings.leagueBotSettingsList.Add(leagueBotSettings);
            }

            // The key comes from ZBotLeagueSettingsKey rather than a literal, so the stored key
            // and the key-method lookup stay the same string.
            return new ZJsonBaseSettingsConvertor.SettingsInfo() { key = ZBotLeagueSettingsKey.GetKeyForLeaguesBotHolderSettings(), settings = leagueBotHolderSettings };
        }

        private int ParseLeagueName(string leagueName)
        {
            // Enum.Parse is case-sensitive here and throws on a name not in ZLeagueSettings.Type,
            // so one bad league_id aborts the whole section; the enum member is stored as its int
            // value.
            return (int)Enum.Parse(typeof(ZLeagueSettings.Type), leagueName);
        }

        private ZLeagueBotSettings.BehaviourType ParseBotBehaviour(string strBotBehaviour)
        {
            // Any string other than exactly "normal" or "agressive" leaves Unknown instead of
            // throwing, e.g. "Normal" gives Unknown.
            ZLeagueBotSettings.BehaviourType result = ZLeagueBotSettings.BehaviourType.Unknown;

            if (strBotBehaviour == "normal")
            {
                result = ZLeagueBotSettings.BehaviourType.Normal;
            }

            if (strBotBehaviour == "agressive")
            {
                result = ZLeagueBotSettings.BehaviourType.Agressive;
            }

            return result;
        }
    }
}
