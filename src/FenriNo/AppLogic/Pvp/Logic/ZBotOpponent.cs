/*
 * Simulates a bot opponent running through dungeon rooms. The constructor loads the opponent
 * settings tables for the bot's level and rolls its power once. Exploring a dungeon resets health
 * to 1 and walks the rooms in order, calling the per-room Explore for each. That method rolls a
 * hit chance for each monster copy and then each obstacle, and each chance is reduced by a skill
 * factor that UpdateSkill works out from the bot level minus the room level. Health and the skill
 * factor are instance state shared across these calls, and the run stops at the first room that
 * leaves health at zero or below.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Pvp.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay;

namespace FenriNo.AppLogic.Pvp.Logic
{
    public class ZBotOpponent
    {
        #region Private fields
        private ZPvpOpponentRoomsTableSettings _roomsSettings;
        private ZPvpOpponentSkillSettings _skillSettings;
        private ZGradeRoomObjectTableSettings _objectsGrades;
        /// <summary>
        /// Set by UpdateSkill before each room and used to scale every hit chance by (1 - factor);
        /// a factor of 0.25 turns 0.8 into 0.6.
        /// </summary>
        private float _loweringFactor;
        #endregion

        #region Explore
        /// <summary>
        /// Hit counts per monster or obstacle name, plus health when exploration ended.
        /// </summary>
        public class ZExplorationResult
        {
            public Dictionary<string, int> inflictedDamageObjects;
            public int health;
            public ZExplorationResult()
            {
                inflictedDamageObjects = new Dictionary<string, int>();
            }
        }
        #endregion

        #region Public properties

        public int level { get; private set; }

        public string name { get; private set; }

        public int power { get; private set; }

        public int health { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The level must be set before InitSettings, which looks up the table row by level.
        /// </summary>
        public ZBotOpponent(string name, int level)
        {
            this.level = level;
            this.name = name;
            InitSettings();
            InitHealth();
            Reset();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The bot has one hit point, so any damage of 1 or more ends the run.
        /// </summary>
        public void Reset()
        {
            health = 1;
        }

        /// <summary>
        /// Starts from the current health without resetting it. Every monster name in the room must
        /// be a key in both monstersLevels and objectsProbabilities, or the lookup throws.
        /// </summary>
        public ZExplorationResult Explore(ZRoomSettingsDescription room, ZRoomExplorationSettings explorationSettings)
        {
            ZExplorationResult result = new ZExplorationResult();
            ZPvpOpponentRoomSettings settings = _roomsSettings.GetSettings(room.roomId);
            if (settings != null)
            {
                int roomLevel = settings.roomLevel;
                UpdateSkill(roomLevel);
                foreach (KeyValuePair<string, int> entry in room.monsters)
                {
                    string monsterName = entry.Key;
                    int monsterLevel = explorationSettings.monstersLevels[monsterName];
                    int monstersCount = entry.Value;
                    for(int monster = 0; monster < monstersCount; ++monster)
                    {
                        float probability = settings.objectsProbabilities[monsterName];
                        probability *= 1f - _loweringFactor;
                        if (ZRandomUtility.Random0_1() <= probability)
                        {
                            ZGradeDamageModifierSettings modifier = _objectsGrades.GetGradeSettings(monsterName, monsterLevel).modifiers.Find(x => x is ZGradeDamageModifierSettings) as ZGradeDamageModifierSettings;
                            // With no damage modifier the hit is still counted, but health is
                            // unchanged.
                            int damage = modifier != null ? modifier.value : 0;
                            if (!result.inflictedDamageObjects.ContainsKey(monsterName))
                            {
                                result.inflictedDamageObjects[monsterName] = 0;
                            }
                            // The hit is counted before damage is applied, so the fatal hit
                            // appears in the tally.
                            ++result.inflictedDamageObjects[monsterName];
                            health -= damage;
                            // A damage of -1 means an instant kill: subtracting it would raise
                            // health, so health is forced to 0.
                            if (damage == -1)
                            {
                                health = 0;
                                break;
                            }
                        }
                    }
                    if (health <= 0)
                    {
                        break;
                    }
                }

                // Obstacles are checked only if the bot survived the monsters. An obstacle without
                // a probability entry is skipped, and any obstacle hit is fatal and recorded with
                // a count of 1.
                if (health > 0)
                {//watch for obstacles
                    foreach (KeyValuePair<string, int> entry in room.obstacles)
                    {//go through all obsctacles on the room
                        string obstacleName = entry.Key;
                        if (entry.Value > 0 && settings.objectsProbabilities.ContainsKey(obstacleName))
                        {//if room has this obstacle and bot has such settings
                            float probability = settings.objectsProbabilities[obstacleName];
                            probability *= 1f - _loweringFactor;
                            if (ZRandomUtility.Random0_1() <= probability)
                            {//if bot accidentally damaged by the thing
                                health = 0;
                                result.inflictedDamageObjects[obstacleName] = 1;
                                break;
                            }
                        }
                    }
                }
            }
            result.health = health;
            return result;
        }

        public ZExplorationResult Explore(ZDungeonSettings dungeonSettings)
        {
            // The reset makes each dungeon run start at health 1, whatever earlier calls left
            // behind.
            Reset();
            Dictionary<string, int> inflictedDamage = new Dictionary<string, int>();
            if (dungeonSettings != null)
            {
                for (int i = 0; i < dungeonSettings.rooms.Count; ++i)
                {
                    ZRoomSettingsDescription room = dungeonSettings.rooms[i];
                    // Rooms and exploration settings are paired by index, so
                    // roomsExplorationSettings needs at least as many entries as rooms.
                    ZRoomExplorationSettings explorationSettings = dungeonSettings.roomsExplorationSettings[i];
                    int roomLevel = 1;
                    ZPvpOpponentRoomSettings settings = _roomsSettings.GetSettings(room.roomId);
                    if (settings != null)
                    {
                        roomLevel = settings.roomLevel;
                    }
                    UpdateSkill(roomLevel);
                    ZExplorationResult result = Explore(room, explorationSettings);
                    // Counts from each room are summed by name across the whole dungeon.
                    foreach (KeyValuePair<string, int> item in result.inflictedDamageObjects)
                    {
                        if (!inflictedDamage.ContainsKey(item.Key))
                        {
                            inflictedDamage[item.Key] = 0;
                        }
                        inflictedDamage[item.Key] += item.Value;
                    }
                    // The loop stops at the first room that leaves health at zero or below, so
                    // later rooms are not explored.
                    if (health <= 0)
                    {
                        break;
                    }
                }
            }
            return new ZExplorationResult()
            {
                inflictedDamageObjects = inflictedDamage,
                health = health
            };
        }
        #endregion

        #region Private methods
        private void InitSettings()
        {
            // Find returns null when no row has this level, and power is then 0.
            ZPvpOpponentSettings settings = ZSettingsManager.instance.GetSettings<ZPvpOpponentTableSettings>().items.Find(x => x.level == level);
            power = settings != null ? ZRandomUtility.Range(settings.powerRange.min, settings.powerRange.max + 1) : 0;
            _roomsSettings = ZSettingsManager.instance.GetSettings<ZPvpOpponentRoomsTableSettings>();
            _skillSettings = ZSettingsManager.instance.GetSettings<ZPvpOpponentSkillSettings>();
            _objectsGrades = ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>();
        }

        private void InitHealth()
        {
            health = 1;
        }

        private void UpdateSkill(int roomLevel)
        {
            _loweringFactor = 0f;
            // A level-5 bot in a level-3 room uses skill index 2, while a lower-level bot is
            // floored at index 0; with no entry for the index the factor stays 0 and full
            // probabilities apply.
            int skillIndex = Math.Max(level - roomLevel, 0);
            if (_skillSettings.levels.ContainsKey(skillIndex))
            {
                _loweringFactor = _skillSettings.levels[skillIndex];
            }
        }
        #endregion

    }
}
