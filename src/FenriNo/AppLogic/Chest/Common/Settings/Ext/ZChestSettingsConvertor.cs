/*
 * Turns JSON settings sections into chest settings objects. Each section name maps to a parser,
 * and each parser fills its settings object and returns it with the key from ZSettingsKey. The
 * section names are the same strings those key methods return.
 */
using FenriNo.AppLogic.Settings.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Chest.Common.Settings.Ext
{
	public class ZChestSettingsConvertor : ZJsonBaseSettingsConvertor
	{
		/// <summary>
		/// The getter builds a new dictionary on every access, so callers never share or change one
		/// map.
		/// </summary>
		protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
		{
			get { return new Dictionary<string, Func<JObject, SettingsInfo>>()
				{
					{ "chests", ParseChestSettings },
					{ "chest_unlocking", ParseChestUnlockingSettings},
					{ "chest_general", ParseChestGeneralSettings },
					{ "chest_rewards", ParseChestRewardsSettings },
				};
			}
		}



		/// <summary>
		/// Reads the "items" array. Each item gives a chest type and its slot list of reward table
		/// ids, which is kept in JSON order.
		/// </summary>
		private static SettingsInfo ParseChestSettings(JObject section)
		{
			ZChestsTableSettings result = new ZChestsTableSettings();

			// items
			foreach (var item in section.GetValue("items").Value<JArray>())
			{
				string chestType = item.Value<string>("chest");
				List<string> slots = new List<string>();

				foreach (var subItem in item.Value<JArray>("slots"))
				{
					string tableRef = subItem.ToObject<string>();
					slots.Add(tableRef);
				}

				// The indexer overwrites, so if a chest type appears twice, the later item
				// replaces the earlier one.
				result.chests[chestType] = new ZChestSettings() { slots = slots };
			}


			// result
			SettingsInfo info = new SettingsInfo();

			info.key = ZSettingsKey.GetKeyForChestsTable();
			info.settings = result;

			return info;
		}

		/// <summary>
		/// Reads one unlocking entry per chest type from "items".
		/// </summary>
		private static SettingsInfo ParseChestUnlockingSettings(JObject section)
		{
			ZChestUnlockingHolderSettings holderSettings = new ZChestUnlockingHolderSettings();

			// items
			foreach (var item in section.Value<JArray>("items"))
			{
				// read
				string chestType = item.Value<string>("chest");
				// The JSON durations are whole minutes; for example, 30 becomes a 30-minute
				// TimeSpan. The gems and ads-limit values are read as plain integers.
				ZChestUnlockingSettings settings = new ZChestUnlockingSettings()
				{
					chestType = chestType,
					duration = TimeSpan.FromMinutes(item.Value<int>("unlocking_duration")),
					gems = item.Value<int>("gems_to_unlock"),
					adsReduceTime = TimeSpan.FromMinutes(item.Value<int>("unlocking_duration_reduce_value_by_ads")),
					adsLimit = item.Value<int>("unlocking_duration_reduce_by_ads_max_count")
				};
				// add
				holderSettings.chestSettingsDict.Add(chestType, settings);
			}


			// result
			SettingsInfo info = new SettingsInfo();

			info.key = ZSettingsKey.GetKeyForChestUnlocking();
			info.settings = holderSettings;

			return info;
		}

		/// <summary>
		/// Reads the general chest values and the list of chest types.
		/// </summary>
		private static SettingsInfo ParseChestGeneralSettings(JObject section)
		{
			// slotsCount is set to 3 here and not read from the JSON.
			ZChestGeneralSettings result = new ZChestGeneralSettings()
			{
				bigChestRate = section.Value<int>("big_chest_rate"),
				starsToNewChest = section.Value<int>("stars_to_new_chest"),
				slotsCount = 3
			};
			// chesTypes
			foreach (var item in section.Value<JArray>("types"))
				result.types.Add(item.ToObject<string>());

			// result
			SettingsInfo info = new SettingsInfo();

			info.key = ZSettingsKey.GetKeyForChestGeneral();
			info.settings = result;

			return info;
		}

		/// <summary>
		/// Reads the reward tables from "items". Each table id maps to a list of reward strings
		/// with float weights.
		/// </summary>
		private static SettingsInfo ParseChestRewardsSettings(JObject section)
		{
			ZChestRewardsTableSettings result = new ZChestRewardsTableSettings();

			// items
			foreach (var item in section.Value<JArray>("items"))
			{
				// read
				string chestType = item.Value<string>("table_id");
				// A repeated table_id replaces the earlier table with a new, empty list, so only
				// the last table with that id keeps its rewards.
				result.tables[chestType] = new ZChestRewardsSettings();

				foreach (var subItem in item.Value<JArray>("rewards"))
				{
					result.tables[chestType].rewards.Add(new ZWeightValue<string>
					{
						value = subItem.Value<string>("reward"),
						weight = subItem.Value<float>("weight")
					});
				}
			}


			// result
			SettingsInfo info = new SettingsInfo();

			info.key = ZSettingsKey.GetKeyForChestReward();
			info.settings = result;

			return info;
		}
	}
}
