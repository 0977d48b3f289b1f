/*
 * Simulates a bot opponent running through a dungeon's rooms, rolling monster and obstacle hits
 * against a randomly graded health pool. The constructor loads the settings tables first, then
 * draws a health grade and a base orb grade for the bot's level. Exploring a dungeon resets the
 * bot, explores the rooms in order, sums per-object hit counts and stops once health reaches zero.
 * Each room result records stars, health and orb probability on entry and exit; stars follow the
 * remaining health percentage and scale the base orb probability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Bot.Opponent.Common.Settings;
using FenriNo.AppLogic.Bot.Opponent.Common.Settings.Ext;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Settings.Store;
using JalriNor;
using JalriNor.Model;
using JalriNor.User;

namespace FenriNo.Handlers.Bots
{
    public class ZBotOpponent
    {
        #region Fields
        /// <summary>
        /// Fetched once in InitSettings and then read by the Init and Explore methods.
        /// </summary>
        private ZBotOpponentLevelsTableSettings _levelsSettings;
        private ZBotOpponentRoomsTableSettings _roomsSettings;
        private ZBotOpponentSkillSettings _skillSettings;
        private ZGradeRoomObjectTableSettings _objectsGrades;
        private ZBaseOrbProbabilitySettings _baseOrbProbabilitySettings;
        private ZStarsSettings _starsSettings;

        /// <summary>
        /// Set by UpdateSkill for the current room and applied as a (1 - factor) multiplier to each
        /// hit chance; 0.25 turns a 0.4 chance into 0.3.
        /// </summary>
        private float _loweringFactor;
        #endregion

        #region Fields: ctor
        /// <summary>
        /// Order matters: InitHealth and InitOrbProbability read tables that InitSettings loads,
        /// and both look up the level table by this level.
        /// </summary>
        public ZBotOpponent( int level )
        {
            this.level = level;
            this.name = ZNameRandomGenerator.GetNickname();
            InitSettings();
            InitHealth();
            InitOrbProbability();
        }
        #endregion

        #region Properties
        public int level { get; private set; }
        public string name { get; private set; }
        public int healthGrade { get; private set; }
        public int maxHealthValue { get; private set; }
        /// <summary>
        /// The current values start at the max values, drop during exploration and go back to max
        /// in Reset.
        /// </summary>
        public int currentHealthValue { get; private set; }
        public int baseOrbProbabilityGrade { get; private set; }
        public float maxBaseOrbProbabilityValue { get; private set; }
        public float currentBaseOrbProbabilityValue { get; private set; }
        #endregion

        #region Methods: Init
        private void InitSettings()
        {
            _levelsSettings = ZSettingsManager.instance.GetSettings<ZBotOpponentLevelsTableSettings>();
            _roomsSettings = ZSettingsManager.instance.GetSettings<ZBotOpponentRoomsTableSettings>();
            _skillSettings = ZSettingsManager.instance.GetSettings<ZBotOpponentSkillSettings>();
            _objectsGrades = ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>();
            _baseOrbProbabilitySettings = ZSettingsManager.instance.GetSettings<ZBaseOrbProbabilitySettings>();

            // Stars settings are fetched under a key built for the Raide gameplay mode, not the
            // default instance.
            string key = ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.Raide.ToString());
            _starsSettings = ZSettingsManager.instance.GetSettings<ZStarsSettings>(key);
        }

        private void InitHealth()
        {
            // Throws KeyNotFoundException when the level table has no row for this level; the
            // grade is then drawn with max + 1 as the upper argument.
            var levelSettings = _levelsSettings.items[level];
            var healthGradeRange = levelSettings.healthGradeRange;
            healthGrade = ZRandomUtility.Range(healthGradeRange.min, healthGradeRange.max + 1);

            // Health is the hero health modifier at the drawn grade; if that grade has none, grade
            // 1's modifier is used, so grade 1 must define one or reading its value fails.
            var healthGradeModifiers = _objectsGrades.GetGradeSettings(typeof(ZHeroSettings).FullName, healthGrade).modifiers;
            ZGradeHealthModifierSettings healthModifierSettings = (ZGradeHealthModifierSettings)healthGradeModifiers.Find(x => x is ZGradeHealthModifierSettings);
            if (healthModifierSettings == null)
            {
                healthGradeModifiers = _objectsGrades.GetGradeSettings(typeof(ZHeroSettings).FullName, 1).modifiers;
                healthModifierSettings = (ZGradeHealthModifierSettings)healthGradeModifiers.Find(x => x is ZGradeHealthModifierSettings);
            }

            maxHealthValue = healthModifierSettings.value;
            currentHealthValue = maxHealthValue;
        }

        void UpdateSkill(int roomLevel)
        {
            // The advantage is clamped at zero, so a bot at or below the room level uses key 0;
            // level 5 in a level-3 room looks up key 2, and a missing key leaves the factor at 0.
            _loweringFactor = 0f;
            var diff = Math.Max(level - roomLevel, 0);
            if (_skillSettings.levels.ContainsKey(diff))
            {
                _loweringFactor = _skillSettings.levels[diff];
            }
        }

        private void InitOrbProbability()
        {
            var levelSettings = _levelsSettings.items[level];
            var baseOrbProbabilityGradeRange = levelSettings.baseOrbProbabilityGradeRange;
            baseOrbProbabilityGrade = ZRandomUtility.Range(baseOrbProbabilityGradeRange.min, baseOrbProbabilityGradeRange.max + 1);

            // A drawn grade missing from the orb table falls back to grade 1, which must exist or
            // the lookup throws.
            if (!_baseOrbProbabilitySettings.grades.ContainsKey(baseOrbProbabilityGrade))
            {
                baseOrbProbabilityGrade = 1;
            }

            maxBaseOrbProbabilityValue = _baseOrbProbabilitySettings.grades[baseOrbProbabilityGrade];
            currentBaseOrbProbabilityValue = maxBaseOrbProbabilityValue;
        }

        /// <summary>
        /// Restores health and orb probability to their drawn maxima without redrawing grades, so
        /// the bot keeps the same strength between runs.
        /// </summary>
        public void Reset()
        {
            currentHealthValue = maxHealthValue;
            currentBaseOrbProbabilityValue = maxBaseOrbProbabilityValue;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Simulates one room: snapshots the entry values, rolls every monster and obstacle, then
        /// records the exit values; with no room settings only the entry values are filled.
        /// </summary>
        public ZProfileDataDefenceExplorationRoomResult Explore( ZRoomSettingsDescription room, ZRoomExplorationSettings explorationSettings )
        {
            float healthPercent = (float)currentHealthValue / (float)maxHealthValue;
            // Zero health maps to -1 stars, which is also the key used to look up the orb
            // multiplier.
            int stars = currentHealthValue == 0 ? -1 : GetStars( healthPercent );
            currentBaseOrbProbabilityValue = GetOrbProbability( stars );

            var result = new ZProfileDataDefenceExplorationRoomResult() { startStars = stars, startHealthValue = currentHealthValue, startBaseOrbProbabilityValue = currentBaseOrbProbabilityValue };
            // Returns null only when the room table is empty.
            ZBotOpponentRoomSettings roomSettings = _roomsSettings.GetSettings( room.roomId );

            if ( roomSettings != null )
            {
                int roomLevel = roomSettings.roomLevel;
                UpdateSkill( roomLevel );

                foreach ( var monsters in room.monsters )
                {
                    string monsterId = monsters.Key;
                    // Each monster id must exist in both the exploration levels and the room's
                    // probabilities, or the lookups throw.
                    int level = explorationSettings.monstersLevels[monsterId];
                    int count = monsters.Value;

                    // Each monster in the group rolls on its own, and hits are still rolled and
                    // counted after health has reached zero.
                    for ( int i = 0; i < count; i++ )
                    {
                        float probability = roomSettings.objectsProbabilities[monsterId];
                        probability *= ( 1 - _loweringFactor );

                        float randomValue = ZMath.Random0_1();

                        // A hit deals the damage modifier of that monster at its exploration
                        // level, or 0 if it has none, and health is clamped at zero.
                        if ( randomValue <= probability )
                        {
                            var gradeModifiers = _objectsGrades.GetGradeSettings( monsterId, level ).modifiers;
                            ZGradeDamageModifierSettings damageModifierSettings = (ZGradeDamageModifierSettings)gradeModifiers.Find( x => x is ZGradeDamageModifierSettings );
                            int damage = damageModifierSettings != null ? damageModifierSettings.value : 0;

                            currentHealthValue = Math.Max( currentHealthValue - damage, 0 );

                            // Counts hits per monster id, not damage dealt.
                            if (!result.inflictedDamageObjects.ContainsKey(monsterId))
                            {
                                result.inflictedDamageObjects[monsterId] = 0;
                            }
                            result.inflictedDamageObjects[monsterId]++;
                        }
                    }
                }

                //process obstacles
                foreach (var obstacle in room.obstacles)
                {
                    string obstacleId = obstacle.Key;
                    int count = obstacle.Value;
                    // Only obstacles with a positive count and a probability entry roll, and each
                    // id rolls once no matter its count.
                    if (count > 0 && roomSettings.objectsProbabilities.ContainsKey(obstacleId))
                    {
                        float probability = roomSettings.objectsProbabilities[obstacleId];
                        probability *= (1 - _loweringFactor);

                        float randomValue = ZMath.Random0_1();
                        if (randomValue <= probability)
                        {
                            // Any obstacle hit sets health to zero, records one hit for that id
                            // and ends the obstacle loop.
                            currentHealthValue = 0;//kill player

                            result.inflictedDamageObjects[obstacleId] = 1;
                            break;
                        }
                    }
                }

                // Exit values follow the same star and orb rules as the entry snapshot.
                healthPercent = (float)currentHealthValue / (float)maxHealthValue;
                stars = currentHealthValue == 0 ? -1 : GetStars( healthPercent );
                currentBaseOrbProbabilityValue = GetOrbProbability( stars );
                result.finishStars = stars;
                result.finishHealthValue = currentHealthValue;
                result.finishBaseOrbProbabilityValue = currentBaseOrbProbabilityValue;
            }

            return result;
        }

        /// <summary>
        /// Runs the rooms in order from full health; rooms and roomsExplorationSettings are paired
        /// by index, so the second list must be at least as long as the first.
        /// </summary>
        public ZExplorationDungeonResult Explore( ZDungeonSettings dungeonSettings )
        {
            //reset
            Reset();

            Dictionary<string, int> attacksCounter = new Dictionary<string, int>();

            if ( dungeonSettings != null )
            {
                for (int i = 0; i < dungeonSettings.rooms.Count; ++i )
                {
                    ZRoomSettingsDescription room = dungeonSettings.rooms[i];
                    ZRoomExplorationSettings explorationSettings = dungeonSettings.roomsExplorationSettings[i];

                    // With an empty room table the skill factor is worked out as if the room were
                    // level 1.
                    int roomLevel = 1;
                    ZBotOpponentRoomSettings roomSettings = _roomsSettings.GetSettings( room.roomId );
                    if ( roomSettings != null )
                    {
                        roomLevel = roomSettings.roomLevel;
                    }
                    UpdateSkill( roomLevel );

                    var result = Explore( room, explorationSettings );
                    // Each room's hit counts are added into one per-object total for the whole
                    // dungeon.
                    foreach (var kv in result.inflictedDamageObjects)
                    {
                        if (!attacksCounter.ContainsKey(kv.Key))
                        {
                            attacksCounter[kv.Key] = 0;
                        }
                        attacksCounter[kv.Key] += kv.Value;
                    }

                    // failed
                    if (currentHealthValue == 0)
                        break;
                }
            }

            // With null dungeon settings the result describes the freshly reset bot at full
            // health.
            float healthPercent = (float)currentHealthValue / (float)maxHealthValue;
            int stars = currentHealthValue == 0 ? -1 : GetStars( healthPercent );
            currentBaseOrbProbabilityValue = GetOrbProbability( stars );

            ZExplorationDungeonResult dungeonResult = new ZExplorationDungeonResult()
            {
                stars = stars,
                health = currentHealthValue,
                inflictedDamageObjects = attacksCounter,
            };

            return dungeonResult;
        }

        /// <summary>
        /// Dungeon summary: final stars (-1 at zero health), remaining health and total hits per
        /// object id.
        /// </summary>
        public class ZExplorationDungeonResult
        {
            public int stars;
            public int health;
            public Dictionary<string, int> inflictedDamageObjects;

            public ZExplorationDungeonResult()
            {
                inflictedDamageObjects = new Dictionary<string, int>();
            }
        }

        private int GetStars( float healthPercent )
        {
            // Walks star keys in ascending order and returns the first whose threshold is at or
            // above the health percentage, else 3; thresholds 1:0.33 and 2:0.66 give 2 stars at
            // 0.5 and 3 at 0.9.
            var orderedPercentages = _starsSettings.healthPercentages.OrderBy( x => x.Key );
            int stars = 3;
            foreach ( var ks in orderedPercentages )
            {
                if ( healthPercent <= ks.Value )
                {
                    stars = ks.Key;
                    break;
                }
            }

            return stars;
        }

        private float GetOrbProbability( int stars )
        {
            // Scales the bot's own maximum orb probability by the multiplier for that star count;
            // a 0.5 multiplier on a 0.2 maximum gives 0.1.
            return _starsSettings.orbProbability[stars] * maxBaseOrbProbabilityValue;
        }

        private int GetGold( int stars, int maxGold )
        {
            // The product is cast to int, which drops the fraction: 0.75 of 10 gold gives 7.
            return (int)(_starsSettings.goldPercentages[stars] * maxGold);
        }

        private int GetXp( int stars )
        {
            // Reads the XP award for a star count straight from the stars settings.
            return _starsSettings.xp[stars];
        }
        #endregion
    }
}
