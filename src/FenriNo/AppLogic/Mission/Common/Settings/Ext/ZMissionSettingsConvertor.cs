/*
 * Turns the JSON sections missions, goals and mission_help into typed tables, each returned with
 * its storage key from ZSettingsKey. parseMethods maps each section name to its parser. Each
 * parser walks the section's items array. Mechanics parameters pass through a converter chosen by
 * parameter name, and a mission's rewards string is split and handed to the reward factory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;


namespace FenriNo.AppLogic.Mission.Common.Settings.Ext
{
	public class ZMissionSettingsConvertor : ZJsonBaseSettingsConvertor
	{
		#region ZJsonBaseSettingsConvertor implementation
		/// <summary>
		/// A new map is built on every read. The section name goals yields the mission_goals key,
		/// while the other two section names match their keys.
		/// </summary>
		protected override Dictionary<string, System.Func<JObject, ZJsonBaseSettingsConvertor.SettingsInfo>> parseMethods 
		{
			get
			{
				return new Dictionary<string, System.Func<JObject, ZJsonBaseSettingsConvertor.SettingsInfo>>
				{
					{"missions", ParseMissionsSettings},
					{"goals", ParseMissionGoalsSettings},
					{"mission_help", ParseMissionHelpSettings}
				};
			}
		}
		#endregion


		/// <summary>
		/// Each item needs a mechanics_params array and a rewards string; if the array is missing,
		/// foreach throws, and if the rewards string is missing, CreateRewards throws. Rows are
		/// added in file order, and the next-mission logic depends on that order.
		/// </summary>
		private SettingsInfo ParseMissionsSettings(JObject section)
		{
			var tableSettings = new ZMissionsTableSettings();
			var items = section.Value<JArray>("items");

			foreach (var item in items)
			{
				var mechanicsParams = new Dictionary<string, object>();

				foreach (var param in item.Value<JArray>("mechanics_params"))
				{
					var paramName = param.Value<string>("name");
					var paraValue = ConvertMechanicsParamValue(paramName, param.Value<object>("value"));
					// Dictionary.Add throws if one item lists the same parameter name twice.
					mechanicsParams.Add(paramName, paraValue);
				}

				// Rewards come as one comma-separated string, not as a JSON array.
				var rewards = CreateRewards(item.Value<string>("rewards"));

				var missionSettings = new ZMissionSettings {
					id = item.Value<string>("id"),
					maxConcurrentMissions = item.Value<int>("max_concurrent_missions"),
					rewards = rewards,
					description = item.Value<string>("description"),
					mechanicsId = item.Value<string>("mechanics"),
					mechanicsParams = mechanicsParams
				};
				tableSettings.items.Add(missionSettings);
			}

			return new SettingsInfo {
				key = ZSettingsKey.GetKeyForMissions(),
				settings = tableSettings
			};
		}


		private SettingsInfo ParseMissionGoalsSettings(JObject section)
		{
			var tableSettings = new ZMissionGoalsTableSettings();
			var items = section.Value<JArray>("items");

			foreach (var item in items)
			{
				var mechanicsParams = new Dictionary<string, object>();

				foreach (var param in item.Value<JArray>("mechanics_params"))
				{
					var paramName = param.Value<string>("name");
					// Unlike the missions parser, this one passes the token's text, so parameters
					// with no converter are stored as strings, and ConvertIntValue parses that
					// text.
					var paraValue = ConvertMechanicsParamValue(paramName, param["value"].ToString());
					mechanicsParams.Add(paramName, paraValue);
				}

				var missionSettings = new ZMissionGoalSettings {
					id = item.Value<string>("id"),
					type = item.Value<string>("type"),
					mechanics = item.Value<string>("mechanics"),
					mechanicsParams = new Dictionary<string, object>(mechanicsParams)
				};
				// Goal rows keep file order, and GetNextGoal chooses by position in that order.
				tableSettings.items.Add(missionSettings);
			}

			return new SettingsInfo {
				key = ZSettingsKey.GetKeyForMissionGoals(),
				settings = tableSettings
			};
		}


		private SettingsInfo ParseMissionHelpSettings(JObject section)
		{
			var tableSettings = new ZMissionMechanicsHelpTableSettings();
			var items = section.Value<JArray>("items");

			foreach (var item in items)
			{
				var key = item.Value<string>("mechanics_id");
				var sequenceList = new List<ZMissionMechanicsHelpItemSettings>();

				foreach (var sequenceItem in item.Value<JArray>("sequence"))
				{
					sequenceList.Add(new ZMissionMechanicsHelpItemSettings
					{
						objectName = sequenceItem.Value<string>("object"),
						arrowRotation = sequenceItem.Value<float>("rotation")
					});
				}

				// Help items are keyed by mechanics_id; a repeated id replaces the earlier entry
				// instead of throwing, and the earlier sequence is lost.
				tableSettings.items[key] = new ZMissionMechanicsHelpSettings();
				tableSettings.items[key].sequence.AddRange(sequenceList);
			}

			return new SettingsInfo {
				key = ZSettingsKey.GetKeyForMissionHelp(),
				settings = tableSettings
			};
		}


		/// <summary>
		/// Drops newlines, splits on commas and builds one reward per piece through
		/// ZRewardSettingsFactory. For example, "a,\nb" becomes "a,b", which gives pieces a and b.
		/// Spaces are not trimmed, and a trailing comma passes an empty piece to the factory.
		/// </summary>
		private List<ZRewardBaseSettings> CreateRewards(string rewardsStr)
		{
			var rewards = new List<ZRewardBaseSettings>();
			string cleanRewardStr = rewardsStr.Replace("\n", "");
			string[] rewardsArray = cleanRewardStr.Split(new char[]{','});
			foreach (string rewardStr in rewardsArray)
			{
				ZRewardBaseSettings reward = ZRewardSettingsFactory.Create(rewardStr);
				rewards.Add(reward);
			}
			return rewards;
		}


		/// <summary>
		/// Looks up a converter by parameter name; a name with no converter registered returns the
		/// value unchanged.
		/// </summary>
		private object ConvertMechanicsParamValue(string name, object valueToConvert)
		{
			object ret = valueToConvert;
			if (_mechanicsParamConvertors.ContainsKey(name))
			{
				ret = _mechanicsParamConvertors[name].Invoke(valueToConvert);
			}

			return ret;
		}


		private static object ConvertIntValue(object value)
		{
			return System.Convert.ToInt32(value);
		}


		private static object ConvertStringValue(object value)
		{
			return value.ToString();
		}


		/// <summary>
		/// Compares the text with the ZLeagueSettings.Type names, ignoring case. Empty or unmatched
		/// text falls back to Wooden, and the first match wins.
		/// </summary>
		private static object ConvertLeagueType(object value)
		{
			ZLeagueSettings.Type res = ZLeagueSettings.Type.Wooden;
			string strValue = value.ToString();
			foreach (var e in Enum.GetValues(typeof(ZLeagueSettings.Type)))
			{
				if (!string.IsNullOrEmpty(strValue) && e.ToString().ToLower().Equals(strValue.ToLower()))
				{
					res = (ZLeagueSettings.Type)e;
					break;
				}
			}
			return res;
		}


		/// <summary>
		/// Turns an underscore-separated name into camel case. For example, "stone_power" splits
		/// into stone and power and gives "stonePower". An empty word, as from a double or trailing
		/// underscore, throws on the [0] index.
		/// </summary>
		private string CreateVariableName(string value)
		{
			string[] words = value.Split(new char[] { '_' });
			StringBuilder strB = new StringBuilder();
			strB.Append(Char.ToLower(words[0][0]));
			strB.Append(words[0].Substring(1));
			for (int i = 1; i < words.Length; i++)
			{
				strB.Append(Char.ToUpper(words[i][0]));
				strB.Append(words[i].Substring(1));
			}
			return strB.ToString();
		}


		/// <summary>
		/// Maps parameter names to converters: count, to, stone_power and defence_map_rarity become
		/// Int32, the chest, monster and upgrade names become strings, and league_name becomes the
		/// league enum.
		/// </summary>
		private static Dictionary<string, Func<object, object>> _mechanicsParamConvertors = new Dictionary<string, Func<object, object>>
		{
			{"count", ConvertIntValue},
			{"to", ConvertIntValue},
			{"stone_power", ConvertIntValue},
			{"defence_map_rarity", ConvertIntValue},
			{"chest_type", ConvertStringValue},
			{"monster_name", ConvertStringValue},
			{"upgrade_name", ConvertStringValue},
			{"league_name", ConvertLeagueType}
		};
	}
}
