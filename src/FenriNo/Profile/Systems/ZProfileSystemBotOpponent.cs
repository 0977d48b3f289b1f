/*
 * Simulates bot attacks on the player's defended dungeon between attach and detach. On attach it
 * replays stored attack times that have passed and fall after the shield end. For each one it runs
 * a bot through the dungeon rooms and publishes a defence-attack command, then clears the stored
 * times and draws a new schedule. Detach also clears and reschedules. The schedule is kept in
 * ZPlayerPrefs as a JSON list of times under one key, so it lasts from one session to the next.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using FenriNo.Handlers.Bots;
using FenriNo.AppLogic.Bot.Opponent.Common.Settings;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Settings.Ext;
using FenriNo.Gameplay.Controller;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Profile.Core.Provider;
using FenriNo.Profile.Core.Systems;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Store;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Model;
using JalriNor.Skeleton;

namespace FenriNo.Profile.Systems
{
    public class ZProfileSystemBotOpponent : ZProfileSystemBase<ZProfileData>
    {
        /// <summary>
        /// 5/10 of a day is 12 hours, the window that scheduled attacks are spread over.
        /// </summary>
        private static readonly string _attackTimesKey = "attack_times";
        private static readonly TimeSpan _attackAvailablePeriod = TimeSpan.FromDays(5f / 10f);
        private ZStarsSettings _starsSettings;

        public ZProfileSystemBotOpponent(
            ZIProfileDataProvider<ZProfileData> provider,
            ZProfileData profileData,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> commandDispatcher)
            : base(provider, profileData, eventDispatcher, commandDispatcher)
        {
        }

        protected override void DoAttach()
        {
            // Star settings for the Raide mode, read by GetGold, so this must run before
            // CheckAttack.
            _starsSettings = ZSettingsManager
                .instance
                .GetSettings<ZStarsSettings>(
                    ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.Raide.ToString()));

            // Past attacks are replayed before the stored times are cleared. In the other order
            // they would be lost.
            CheckAttack();

            ClearAttackTimes();
            ScheduleAttack();
        }

        protected override void DoDetach()
        {
            ClearAttackTimes();
            ScheduleAttack();
        }

        private void ScheduleAttack()
        {
            var botOpponentGeneralSettings = ZSettingsManager
                .instance
                .GetSettings<ZBotOpponentGeneralSettings>();

            // No attack is scheduled sooner than 20 minutes after scheduling.
            var startTime = ZNewGlob<ZTimeManager>.instance.nowUtc
                + TimeSpan.FromMinutes(20);

            var attackTimes = new List<DateTime>();
            // Only settings whose userLevel matches the current level exactly are used. With no
            // match, an empty list is saved, which still replaces the old schedule.
            var attackSettings = botOpponentGeneralSettings.attacksSettings.Find(
                x => x.userLevel == _profileData.progress.level);
            if (attackSettings != null)
            {
                // Example: a 12-hour window and a 2-hour period give 6 period slots, and each slot
                // gets at most one attack.
                var count = (int)(_attackAvailablePeriod.Ticks / (float)attackSettings.period.Ticks);
                for (var i = 0; i < count; i++)
                {
                    // Stops once maxLimit attacks are scheduled, so later slots are never tried.
                    if (attackTimes.Count >= attackSettings.maxLimit)
                    {
                        break;
                    }
                    var isAttack = ZMath.Random0_1() < attackSettings.probability;
                    if (isAttack)
                    {
                        // The attack lands at a random second inside slot i. With a 2-hour period,
                        // i of 3 and a random 600 seconds, it lands at startTime plus 6 hours 10
                        // minutes.
                        var randomSecond = ZRandomUtility.Range (0, (int)attackSettings.period.TotalSeconds + 1);
                        var offsetTime = (TimeSpan.FromTicks(i * attackSettings.period.Ticks)
                            + TimeSpan.FromSeconds(randomSecond));
                        var attackTime = startTime + offsetTime;

                        attackTimes.Add(attackTime);
                    }
                }
            }

            SaveAttackTimes(attackTimes);
        }

        private void CheckAttack()
        {
            // Each attack may take at most half of the gold left, truncated, so 101 gold gives a
            // first maxGold of 50.
            var attackTimes = LoadAttackTimes();
            var now = ZNewGlob<ZTimeManager>.instance.nowUtc;

            var goldLeft = _profileData.consumables.gold;
            var maxGold = (int)(_profileData.consumables.gold / 2f);
            var ritual = _profileData.ritual;
            var isRitualExecuting = ritual.state == ZProfileDataRitual.State.Executing;

            // Only times already passed and later than the shield end are replayed, so times
            // covered by the shield are skipped.
            for (var i = 0; i < attackTimes.Count; i++)
            {
                if (attackTimes[i] <= now && attackTimes[i] > _profileData.shield.endTime)
                {
                    var currentLevel = _profileData.progress.level;
                    // Bot level is drawn around the player level within 1 to 30. At player level 1
                    // the bounds are 1 and 3.
                    var minLevel = Math.Max(currentLevel - 2, 1);
                    var maxLevel = Math.Min(currentLevel + 2, 30);

                    var level = ZRandomUtility.Range (minLevel, maxLevel + 1);
                    var bot = new ZBotOpponent(level);

                    bot.Reset ();

                    var dungeonProfileData = _profileData.dungeon;
                    // The dungeon is built from the first two defence inventory maps, so the
                    // inventory must hold at least two entries.
                    var sealedMaps = _profileData.defence.inventory;
                    var dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(
                        _profileData.user.name,
                        dungeonProfileData.objectsGrades,
                        new[]
                        {
                            sealedMaps[0].map,
                            sealedMaps[1].map
                        });

                    var dungeonResult = new ZProfileDataDefenceDungeonResult();
                    dungeonResult.userName = bot.name;
                    dungeonResult.userLevel = bot.level;
                    dungeonResult.healthGrade = bot.healthGrade;
                    dungeonResult.baseOrbProbabilityGrade = bot.baseOrbProbabilityGrade;
                    dungeonResult.startHealthValue = bot.maxHealthValue;
                    dungeonResult.stolenOrb = 0;


                    // Rooms are explored in order, and exploration stops after the first room with
                    // negative finish stars.
                    for (var j = 0; j < dungeonSettings.rooms.Count; j++)
                    {
                        var roomSettings = dungeonSettings.rooms[j];
                        var roomExplorationSettings = dungeonSettings.roomsExplorationSettings[j];

                        var roomResult = bot.Explore(roomSettings, roomExplorationSettings);
                        dungeonResult.roomResults.Add(roomResult);

                        var isFailure = roomResult.finishStars < 0;
                        if (isFailure)
                        {
                            break;
                        }
                    }

                    // The last non-null room result is the room where exploration stopped, so the
                    // dungeon needs at least one room.
                    var finalRoomResult = dungeonResult.roomResults.FindLast(x => x != null);
                    dungeonResult.userStars = finalRoomResult.finishStars;
                    dungeonResult.isSuccessful = finalRoomResult.finishStars < 0;
                    // Stolen gold is the star setting's gold percentage times maxGold, truncated.
                    // For example, 0.3 of 50 gives 15.
                    dungeonResult.stolenGold = GetGold(finalRoomResult.finishStars, maxGold);
                    dungeonResult.finishBaseOrbProbabilityValue = finalRoomResult.finishBaseOrbProbabilityValue;

                    var stolenOrb = 0;
                    // An orb can be taken only while the ritual is executing and still running at
                    // the attack time. A successful steal clears isRitualExecuting, so at most one
                    // orb is taken per replay.
                    if (isRitualExecuting)
                    {
                        var ritualSettings = ZSettingsManager.instance.GetSettings<ZRitualTableSettings>();
                        var ritualDuration = ritualSettings.GetRitualSettings(ritual.ritualIndex).duration;
                        var ritualEndTime = ritual.ritualStartTime + ritualDuration;

                        if (ritualEndTime > attackTimes[i])
                        {
                            // A random ritual slot is targeted, and its id is recorded in the
                            // result even when no orb is taken.
                            var slotIndex = ZRandomUtility.Range(0, ritual.slotIds.Count);

                            var slotId = ritual.slotIds[slotIndex];

                            // With positive stars, each try succeeds when a uniform draw is at
                            // most finishBaseOrbProbabilityValue. After a miss, a second draw
                            // decides a retry using the per-star chance, for example 0.5 at 3
                            // stars. The table holds only 1 to 3 stars.
                            if (finalRoomResult.finishStars > 0)
                            {
                                var retry = false;
                                var retryProbability = _spinRetryProbabilityByStars[finalRoomResult.finishStars];
                                do
                                {
                                    var probValue = ZMath.Random0_1();

                                    if (probValue <= dungeonResult.finishBaseOrbProbabilityValue)
                                    {
                                        stolenOrb = _profileData.ritual.orbsContainer.GetOrbValue(slotId);
                                        isRitualExecuting = false;
                                        retry = false;
                                    }
                                    else
                                    {
                                        var nextProbValue = ZMath.Random0_1();
                                        retry = nextProbValue <= retryProbability;
                                    }
                                } while (retry);
                            }

                            dungeonResult.orbSlotId = slotId;
                        }
                    }

                    dungeonResult.stolenOrb = stolenOrb;

                    // Each replayed attack caps the next one at half of what is left. With 100
                    // gold and 30 stolen, 70 remain, so the next maxGold is 35.
                    goldLeft -= dungeonResult.stolenGold;
                    maxGold = (int)(goldLeft / 2f);

                    // The command carries the scheduled attack time, not the current time.
                    PublishCommands(new ZProfileCmdDefenceDungeonAttack
                    {
                        result = dungeonResult,
                        time = attackTimes[i]
                    });
                }
            }

        }

        private List<DateTime> LoadAttackTimes()
        {
            // A missing or empty entry yields an empty list.
            var json = ZPlayerPrefs.GetString(_attackTimesKey);
            return string.IsNullOrEmpty(json)
                ? new List<DateTime>()
                : JsonConvert.DeserializeObject<List<DateTime>>(json);
        }

        private void SaveAttackTimes(List<DateTime> attackTimes)
        {
            var json = JsonConvert.SerializeObject(attackTimes);
            ZPlayerPrefs.SetString(_attackTimesKey, json);
            ZPlayerPrefs.Save();
        }

        private void ClearAttackTimes()
        {
            ZPlayerPrefs.DeleteKey(_attackTimesKey);
            ZPlayerPrefs.Save();
        }

        private float GetOrbProbability(int stars, float maxBaseOrbProbabilityValue)
        {
            return _starsSettings.orbProbability[stars] * maxBaseOrbProbabilityValue;
        }

        private int GetGold(int stars, int maxGold)
        {
            return (int)(_starsSettings.goldPercentages[stars] * maxGold);
        }

        private int GetXp(int stars)
        {
            return _starsSettings.xp[stars];
        }

        /// <summary>
        /// Chance of another orb-steal try after a miss, keyed by final room stars 1 to 3.
        /// </summary>
        private static Dictionary<int, float> _spinRetryProbabilityByStars = new Dictionary<int, float>
        {
            { 3, 0.5f },
            { 2, 0.25f },
            { 1, 0.1f }
        };
    }
}
