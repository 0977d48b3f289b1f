/*
 * Converts JSON config sections into the PvP settings objects. parseMethods maps each section name
 * to a private parser. Each parser walks the section's array with Newtonsoft's Value<T> accessors,
 * fills a fresh settings object and returns it in a SettingsInfo paired with a key from
 * ZSettingsKey. The parsers read no shared state, so their order does not matter. In
 * pvp_opponent_rooms, room object names are rewritten to CLR type full names before they are
 * stored.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Hero;
using ZSettingsKey = FenriNo.AppLogic.Pvp.Common.Settings.ZSettingsKey;

namespace FenriNo.AppLogic.Pvp.Settings.Ext
{
	public class ZPvpSettingsConvertor : ZJsonBaseSettingsConvertor
	{
		/// <summary>
		/// The getter is expression-bodied, so every access builds a new dictionary. Keys are JSON
		/// section names.
		/// </summary>
		protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods => new Dictionary
			<string, Func<JObject, SettingsInfo>>
		{
			{"pvp_find_rooms", ParseFindRoomsTableSettings},
			{"pvp_orb_tables", ParseRoomOrbSettings},
			{"pvp_gold_tables", ParseRoomGoldSettings},
			{"pvp_monster_grades", ParseMonstersLevelSettings},
			{"pvp_difficulties", ParseDifficultyTableSettings},
			{"pvp_rooms_table", ParseRoomsTableSettings},
			{"pvp_matchmaking", ParseMatchmakingSettings},
			{"pvp_opponent", ParseOpponentSettings},
			{"pvp_opponent_rooms", ParseRoomsSettings},
			{"pvp_opponent_skill", ParseSkillSettings},
			{"pvp_opponent_attacks", ParseAttackSettings}
		};

		/// <summary>
		/// Builds a map from user level to a list of room ranges. A new list is assigned for each
		/// level, so a repeated level discards the rooms read for it earlier. Each room gets its
		/// weight, its skin, its min/max range and a map from difficulty to weight.
		/// </summary>
		private SettingsInfo ParseFindRoomsTableSettings(JObject section)
		{
			var settings = new ZPvpFindRoomsSettings();
			var tables = section.Value<JArray>("items");
			foreach (var table in tables)
			{
				var levelOfUser = table.Value<int>("level");
				settings.tables[levelOfUser] = new List<ZPvpRoomsRangeSettings>();
				var rooms = table.Value<JArray>("rooms");
				foreach (var item in rooms)
				{
					var roomsSettings = new ZPvpRoomsRangeSettings
					{
						weight = item.Value<float>("weight"),
						skin = item.Value<int>("skin"),
						rooms = new ZRange<int>
						{
							min = item.Value<JObject>("range").Value<int>("min"),
							max = item.Value<JObject>("range").Value<int>("max")
						}
					};
					// The JSON field is spelled "difficalties", and the data must use that exact
					// spelling.
					var difficalties = item.Value<JArray>("difficalties");
					foreach (var difficalty in difficalties)
					{
						var difficalityValue = difficalty.Value<int>("value");
						var difficalityWeight = difficalty.Value<float>("weight");
						// Uses indexer assignment, so a repeated difficulty value keeps the last
						// weight.
						roomsSettings.difficulties[difficalityValue] = difficalityWeight;
					}

					settings.tables[levelOfUser].Add(roomsSettings);
				}
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpFindRooms(),
				settings = settings
			};
		}

		/// <summary>
		/// Builds a map from table number to a map of monster level to weight. A repeated table
		/// number restarts its dictionary, and a repeated level value keeps the last weight.
		/// </summary>
		private SettingsInfo ParseMonstersLevelSettings(JObject section)
		{
			var settings = new ZPvpMonsterGradeTablesSettings();
			var tables = section.Value<JArray>("tables");
			foreach (var table in tables)
			{
				var tableLevelOfUser = table.Value<int>("table");
				settings.tables[tableLevelOfUser] = new Dictionary<int, float>();
				var levels = table.Value<JArray>("levels");
				foreach (var level in levels)
				{
					var levelValue = level.Value<int>("value");
					var levelWeight = level.Value<float>("weight");
					settings.tables[tableLevelOfUser][levelValue] = levelWeight;
				}
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpMonsterGradeTable(),
				settings = settings
			};
		}

		/// <summary>
		/// Each entry of "ranges" becomes a ZWeightValue, kept in JSON order. Its value is the
		/// min/max from the entry's "value" object, and its weight is the entry's own weight.
		/// Example: {"value":{"min":10,"max":50},"weight":0.3} gives the range 10..50 with weight
		/// 0.3.
		/// </summary>
		private SettingsInfo ParseRoomGoldSettings(JObject section)
		{
			var settings = new ZPvpGoldTablesSettings();
			var tables = section.Value<JArray>("tables");
			foreach (var table in tables)
			{
				var goldTableNumber = table.Value<int>("number");
				settings.tables[goldTableNumber] = new List<ZWeightValue<ZRange<int>>>();
				var ranges = table.Value<JArray>("ranges");
				foreach (var item in ranges)
				{
					var goldSettings = new ZRange<int>
					{
						min = item.Value<JObject>("value").Value<int>("min"),
						max = item.Value<JObject>("value").Value<int>("max")
					};
					var weight = item.Value<float>("weight");
					settings.tables[goldTableNumber].Add(new ZWeightValue<ZRange<int>>
					{
						value = goldSettings,
						weight = weight
					});
				}
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpGoldTable(),
				settings = settings
			};
		}

		/// <summary>
		/// Same shape and rules as the gold parser, stored in ZPvpOrbTablesSettings under the orb
		/// key.
		/// </summary>
		private SettingsInfo ParseRoomOrbSettings(JObject section)
		{
			var settings = new ZPvpOrbTablesSettings();
			var tables = section.Value<JArray>("tables");
			foreach (var table in tables)
			{
				var tableNumber = table.Value<int>("number");
				settings.tables[tableNumber] = new List<ZWeightValue<ZRange<int>>>();
				var ranges = table.Value<JArray>("ranges");
				foreach (var item in ranges)
				{
					var orbCountSettings = new ZRange<int>
					{
						min = item.Value<JObject>("value").Value<int>("min"),
						max = item.Value<JObject>("value").Value<int>("max")
					};
					var weight = item.Value<float>("weight");
					settings.tables[tableNumber].Add(new ZWeightValue<ZRange<int>>
					{
						value = orbCountSettings,
						weight = weight
					});
				}
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpOrbTable(),
				settings = settings
			};
		}

		/// <summary>
		/// Builds a map from table id to a map of difficulty level to settings. A repeated table id
		/// starts a new inner dictionary.
		/// </summary>
		private SettingsInfo ParseDifficultyTableSettings(JObject section)
		{
			var settings = new ZPvpDifficultyTablesSettings();
			var tables = section.Value<JArray>("items");
			foreach (var table in tables)
			{
				var tableId = table.Value<string>("table_id");
				var levels = table.Value<JArray>("difficulties");
				settings.difficulties[tableId] = new Dictionary<int, ZPvpDifficultySettings>();
				// Created once per table, outside the loop. Every difficulty level of a table
				// therefore maps to this same object, and its three dictionaries hold the entries
				// of all levels in that table. Example: if levels 1 and 2 are listed, both point
				// to one object whose goldTable has keys 1 and 2.
				var difficultySettings = new ZPvpDifficultySettings();
				foreach (var item in levels)
				{
					var difficultyLevel = item.Value<int>("difficulty");
					difficultySettings.monstersTable[difficultyLevel] = item.Value<int>("monsters_table");
					difficultySettings.goldTable[difficultyLevel] = item.Value<int>("gold_table");
					difficultySettings.orbTable[difficultyLevel] = item.Value<int>("orb_table");
					// Add, unlike the indexer used elsewhere, throws ArgumentException when a
					// table lists the same difficulty twice.
					settings.difficulties[tableId].Add(difficultyLevel, difficultySettings);
				}
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpDifficulties(),
				settings = settings
			};
		}

		/// <summary>
		/// Each item links a rooms range to a difficulty table id and a defence map rarity. Items
		/// are appended in JSON order, and duplicates are not merged.
		/// </summary>
		private SettingsInfo ParseRoomsTableSettings(JObject section)
		{
			var settings = new ZPvpRoomsTableSettings();
			var tables = section.Value<JArray>("items");
			foreach (var table in tables)
			{
				var difficultyTable = table.Value<string>("table_id");
				var defenceMapRarity = table.Value<int>("map_rarity");
				var rangeValue = table.Value<JObject>("range");
				var itemSettings = new ZPvpRoomsTableItemSettings
				{
					difficultyTable = difficultyTable,
					roomsRange = new ZRange<int>
					{
						min = rangeValue.Value<int>("min"),
						max = rangeValue.Value<int>("max")
					},
					defenceMapRarity = defenceMapRarity
				};
				
				settings.items.Add(itemSettings);
			}
			
			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpRoomsTable(),
				settings = settings
			};
		}

		private SettingsInfo ParseMatchmakingSettings(JObject section)
		{
			var settings = new ZPvpMatchmakingSettings();
			var tables = section.Value<JArray>("items");
			foreach (var table in tables)
			{
				var minLevel = table.Value<int>("level");
				// The weight is read as an int and stored as a float. A repeated level keeps the
				// last weight.
				var weight = table.Value<int>("weight");
				settings.levelsTable[minLevel] = weight;
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpMatchmaking(),
				settings = settings
			};
		}
		
		/// <summary>
		/// Each item becomes a level with a min/max power range, appended in JSON order.
		/// </summary>
		private SettingsInfo ParseOpponentSettings(JObject section)
		{
			var settings = new ZPvpOpponentTableSettings();
			var tables = section.Value<JArray>("items");
			foreach (var table in tables)
			{
				var itemSettings = new ZPvpOpponentSettings
				{
					level = table.Value<int>("level"),
					powerRange = new ZRange<int>
					{
						min = table.Value<JToken>("power").Value<int>("min"),
						max = table.Value<JToken>("power").Value<int>("max")
					}
				};
				settings.items.Add(itemSettings);
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpOpponentTable(),
				settings = settings
			};
		}

		/// <summary>
		/// Each item yields a ZPvpOpponentRoomSettings, holding the room level and a map from
		/// object type name to attack probability. That is wrapped together with the item's rooms
		/// range.
		/// </summary>
		private SettingsInfo ParseRoomsSettings(JObject section)
		{
			var settings = new ZPvpOpponentRoomsTableSettings();
			var tables = section.Value<JArray>("items");
			foreach (var table in tables)
			{
				var itemSettings = new ZPvpOpponentRoomSettings
				{
					roomLevel = table.Value<int>("level")
				};
				var objects = table.Value<JArray>("objects");
				foreach (var item in objects)
				{
					var roomObjectKey = item.Value<string>("object");
					var probability = item.Value<float>("attack_probability");
					// Probabilities are keyed by the settings type's full name, not by the JSON
					// object name.
					var objCLRTypeName = ConvertRoomObjectKeyToTypeFullName(roomObjectKey);
					itemSettings.objectsProbabilities[objCLRTypeName] = probability;
				}

				var rangeObject = table.Value<JObject>("range");
				var updateItemSettings = new ZPvpOpponentRoomsTableItemSettings
				{
					roomsRange = new ZRange<int>
					{
						max = rangeObject.Value<int>("max"),
						min = rangeObject.Value<int>("min")
					},
					attackSettings = itemSettings
				};
				settings.items.Add(updateItemSettings);
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpOpponentRooms(),
				settings = settings
			};
		}

		private SettingsInfo ParseSkillSettings(JObject section)
		{
			var settings = new ZPvpOpponentSkillSettings();
			var tables = section.Value<JArray>("items");
			foreach (var table in tables)
			{
				// Maps "diff" to lowering_factor. It is written with the indexer, so an entry for
				// 0 overwrites the default set by the constructor.
				var level = table.Value<int>("diff");
				var lowerFactor = table.Value<float>("lowering_factor");
				settings.levels[level] = lowerFactor;
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpOpponentSkill(),
				settings = settings
			};
		}

		private SettingsInfo ParseAttackSettings(JObject section)
		{
			var settings = new ZPvpOpponentAttackTableSettings();
			var tables = section.Value<JArray>("items");
			foreach (var table in tables)
			{
				var itemSettings = new ZPvpOpponentAttackSettings
				{
					userLevel = table.Value<int>("user_level"),
					period = TimeSpan.FromMinutes(table.Value<int>("attack_period")),
					probability = table.Value<float>("attack_probability"),
					maxLimit = table.Value<int>("attacks_limit")
				};
				settings.attacksSettings.Add(itemSettings);
			}

			return new SettingsInfo
			{
				key = ZSettingsKey.GetKeyForPvpOpponentAttackTable(),
				settings = settings
			};
		}
		
		/// <summary>
		/// Maps a JSON object name to the full name of its monster, hero or obstacle settings type.
		/// The switch is case-sensitive, and any name not listed returns the initial empty string.
		/// In ParseRoomsSettings, all such objects therefore share one key, and the last
		/// probability read wins.
		/// </summary>
		private static string ConvertRoomObjectKeyToTypeFullName(string roomObjectKey)
		{
			var roomObjectTypeFullName = "";
			switch (roomObjectKey)
			{
				case "Ork": roomObjectTypeFullName = typeof(ZMonsterOrkSettings).FullName; break;
				case "Octopus": roomObjectTypeFullName = typeof(ZMonsterOctopusSettings).FullName; break;
				case "Slime": roomObjectTypeFullName = typeof(ZMonsterSlimeSettings).FullName; break;
				case "Vader": roomObjectTypeFullName = typeof(ZMonsterVaderSettings).FullName; break;
				case "PoisonSlime": roomObjectTypeFullName = typeof(ZMonsterPoisonSlimeSettings).FullName; break;
				case "Hero" : roomObjectTypeFullName = typeof(ZHeroSettings).FullName; break;
				case "FireTrap": roomObjectTypeFullName = typeof(ZObstacleFireTrapSettings).FullName; break;
				case "ThornTrap": roomObjectTypeFullName = typeof(ZObstacleThornTrapSettings).FullName; break;
				case "FireballCannon": roomObjectTypeFullName = typeof(ZObstacleFireBallCanonSettings).FullName; break;
			}
			
			return roomObjectTypeFullName;
		}
	}
}
