/*
 * Converts the JSON "leagues" settings section into a ZLeaguesHolderSettings. parseMethods maps
 * that section name to ParseLeagueSettings. That method reads each element of the section's items
 * array into a ZLeagueSettings. It turns the id text into an enum index, reads the duration as
 * minutes, parses the three reward strings into reward arrays and splits the skin list. It then
 * returns the holder under the key that ZSettingsKey supplies.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.League.Common.Settings.Ext {
	public class ZLeagueSettingsConvertor : ZJsonBaseSettingsConvertor {

		/// <summary>
		/// A new dictionary is built on every read of this property.
		/// </summary>
		protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods {
			get {
				return new Dictionary<string, Func<JObject, SettingsInfo>> {
					{ "leagues", ParseLeagueSettings }
				};
			}
		}

		private SettingsInfo ParseLeagueSettings(JObject section) {
			ZLeaguesHolderSettings holder = new ZLeaguesHolderSettings();

			// Each element of items becomes one ZLeagueSettings, appended to the holder in file
			// order.
			JArray keys = section.Value<JArray>("items");
			foreach(JToken key in keys) {
				// The duration is read as minutes, so a value of 1440 becomes a one-day TimeSpan.
				ZLeagueSettings item = new ZLeagueSettings {
					id = this.ParseLeagueName(key.Value<string>("id")),
					duration =  TimeSpan.FromMinutes(key.Value<double>("duration")),
					rewardsTop = this.ParseLeagueRewards(key.Value<string>("rewards_top")),
					rewardsMid = this.ParseLeagueRewards(key.Value<string>("rewards_mid")),
					rewardsLow = this.ParseLeagueRewards(key.Value<string>("rewards_low")),
					playersAmount = key.Value<int>("players_amount"),
					playersToPromote = key.Value<int>("players_to_promote"),
					playersToDemote = key.Value<int>("players_to_demote"),
					isPromoteAvailable = key.Value<bool>("available_promotion"),
					isDemoteAvailable = key.Value<bool>("available_demotion"),
					groupTop = key.Value<int>("group_top"),
					groupLow = key.Value<int>("group_low"),
					posTriggerAgr = key.Value<int>("position_aggr"),
					botAgrRange = key.Value<int>("aggr_range"),
          			botLevelMin = key.Value<int>("bot_lvl_min"),
          			botLevelMax = key.Value<int>("bot_lvl_max"),
                    levelForEnter = key.Value<int>("level_for_enter"),
                };
                // pve_skins is a comma-separated list of ints; for example, "3,7" adds 3 and then
                // 7. Empty entries are not removed here, and int.Parse throws on any entry that is
                // not a number.
                string pveSkinsString = key.Value<string>("pve_skins");
                string [] pveSkinsArray = pveSkinsString.Split(',');
                foreach (string pveSkinString in pveSkinsArray) {
                    int pveSkinId = int.Parse(pveSkinString);
                    item.pveSkins.Add(pveSkinId);
                }

				holder.leagueSettingsList.Add(item);
			}

			return new SettingsInfo {
				key = ZSettingsKey.GetKeyForLeaguesHolderSettings(), 
				settings = holder
			};
		}

		private int ParseLeagueName(string leagueName) {
			// Enum.Parse matches the text to a Type member name, so "Gold" gives 3; an unknown
			// name throws ArgumentException.
			object typeData = Enum.Parse(typeof(ZLeagueSettings.Type), leagueName);
			return (int)typeData;
		}

		private ZRewardBaseSettings[] ParseLeagueRewards(string strRewards) {
			char[] rewardsSeparators = { ',' };
			// The text is split on commas, empty entries are dropped and each entry is trimmed, so
			// "a, b,," gives two entries, each passed to ZRewardSettingsFactory.Create.
			string[] arrayRewards = Array.ConvertAll(strRewards.Split(rewardsSeparators, StringSplitOptions.RemoveEmptyEntries), p => p.Trim());
			ZRewardBaseSettings[] rewards = new ZRewardBaseSettings[arrayRewards.Length];

			for (int i = 0; i < rewards.Length; i++) {
				ZRewardBaseSettings reward = ZRewardSettingsFactory.Create(arrayRewards[i]);
				rewards[i] = reward;
			}

			return rewards;
		}
	}
}
