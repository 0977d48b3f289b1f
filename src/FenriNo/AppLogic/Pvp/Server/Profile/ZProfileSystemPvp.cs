/*
 * Handles the profile side of PvP. It answers search-opponent and construct-dungeon commands by
 * building gameplay mode settings and publishing found events. It keeps PvP counters in profile
 * data and publishes a data-changed event after each update. It also simulates bot attacks on the
 * player's defence dungeon. DoBegin first resolves saved attack times that have passed, then
 * deletes them and schedules a new set for the current level. A level change reschedules in the
 * same way. Attack times live in player prefs as a JSON list of DateTime under one key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Pvp.Common.Profile;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Pvp.Logic;
using FenriNo.AppLogic.Pvp.Settings.Ext;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.Commands;
using FenriNo.Common.Commands;
using FenriNo.Common.Events;
using FenriNo.Common.Messaging;
using FenriNo.Events;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Controller;
using FenriNo.Profile.Events;
using FenriNo.Gameplay.Logic.Manager;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using JalriNor.User;

namespace FenriNo.AppLogic.Pvp.Server.Profile
{
    public class ZProfileSystemPvp : ZProfileSystemT<ZProfileData>,
        ZICommandHandler<ZCmdSearchOpponent>,
        ZICommandHandler<ZCmdConstructDungeon>,
        ZIEventHandler<ZProfileEventLevelChanged>,
        ZIEventHandler<ZGpEventGameFinished>,
        ZIEventHandler<ZGpEventSpinDone>,
        ZIEventHandler<ZProfileEventDefenceDungeonWasAttacked>
    {
        /// <summary>
        /// This limit is compared with a quarter of the gold, not with the gold itself: outside a
        /// ritual, attacks resolve only while that quarter exceeds 500.
        /// </summary>
        private const int _minGoldLimit = 500;

        protected override void DoSetup()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZCmdSearchOpponent>(this);
                _commandDispatcher.RegisterHandler<ZCmdConstructDungeon>(this);
            }
           
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventLevelChanged>(this);
                // The gameplay-bus handlers are registered only when an event dispatcher exists,
                // even though they are not registered on it.
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGameFinished>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventSpinDone>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventDefenceDungeonWasAttacked>(this);
            }
        }

        protected override void DoCleanup()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZCmdSearchOpponent>(this);
                _commandDispatcher.UnRegisterHandler<ZCmdConstructDungeon>(this);
            }

            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventLevelChanged>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameFinished>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventSpinDone>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventDefenceDungeonWasAttacked>(this);
            }
        }

        protected override void DoBegin()
        {
            // The order matters: CheckAttack must read the saved times before ClearAttackTimes
            // deletes them, or pending attacks would be lost.
            CheckAttack();
            ClearAttackTimes();
            ScheduleAttack(_dataProvider.data.progress.level);
        }

        public void Handle(ZCmdSearchOpponent message)
        {
            ZGameplayModeSettings gameplayModeSettings = null;

            if (message.defenceDungeonResult == null)
            {
                // Without a defence result the opponent is built from the level; with one it is
                // built from that result, as in revenge.
                gameplayModeSettings = ZGameplayModeFactory.instance.Create(message.level);
            }
            else
            {
                gameplayModeSettings = ZGameplayModeFactory.instance.Create(message.defenceDungeonResult);
            }

            var eventOpponentFound = new ZEventOpponentFound
            {
                gameplayModeSettings = gameplayModeSettings
            };
            
            // With no dispatcher the settings are dropped and no found event answers the command.
            if (_eventDispatcher != null)
            {
                _eventDispatcher.Publish(eventOpponentFound);
            }
        }

        public void Handle(ZCmdConstructDungeon message)
        {
            var gameplayModeSettings = ZGameplayModeFactory.instance.Create(message.rooms, message.gameplayType);
            
            var eventDungeonFound = new ZEventDungeonFound
            {
                gameplayModeSettings = gameplayModeSettings
            };

            if (_eventDispatcher != null)
            {
                _eventDispatcher.Publish(eventDungeonFound);
            }
        }

        public void Handle(ZProfileEventLevelChanged message)
        {
            ClearAttackTimes();
            // Any level change discards all scheduled attacks and draws a new set from the new
            // level's table row.
            ScheduleAttack(message.newValue);
        }

        public void Handle(ZGpEventGameFinished message)
        {
            if (message.gameplayModeSettings.type == ZGameplayModeType.Raide ||
                message.gameplayModeSettings.type == ZGameplayModeType.Revenge ||
                message.gameplayModeSettings.type == ZGameplayModeType.Retrive)
            {
                // Counts one play for each finished raid, revenge or retrieve game; other modes
                // leave the statistics unchanged.
                _dataProvider.data.pvp.modesPlayStatistic[message.gameplayModeSettings.type]++;

                PublishEvents(new ZProfileEventPvpDataChanged()
                {
                    data = _dataProvider.data.pvp,
                    initiator = "pvp"
                });
            }
        }

        public void Handle(ZGpEventSpinDone message)
        {
            if (message.gameplayModeType == ZGameplayModeType.Raide ||
                message.gameplayModeType == ZGameplayModeType.Revenge ||
                message.gameplayModeType == ZGameplayModeType.Retrive)
            {
                // spinIndex counts consecutive failed PvP spins and goes back to 0 on the first
                // success.
                if (message.isSuccessful)
                {
                    _dataProvider.data.pvp.spinIndex = 0;

                    // A successful retrieve spin grants rewards but does not add to the stolen orb
                    // count.
                    if (message.gameplayModeType != ZGameplayModeType.Retrive)
                    {
                        _dataProvider.data.pvp.stolenOrbsCount++;
                    }

                    var cmdRewardEnroll = new ZProfileCmdRewardEnroll
                    {
                        rewards = message.rewards.ToArray(),
                        source = "pvp",
                    };

                    PublishCommands(cmdRewardEnroll);
                }
                else
                {
                    _dataProvider.data.pvp.spinIndex++;
                }

                // Published after every PvP spin, whether or not it succeeded.
                PublishEvents(new ZProfileEventPvpDataChanged()
                {
                    data = _dataProvider.data.pvp,
                    initiator = "pvp"
                });
            }
        }

        public void Handle(ZProfileEventDefenceDungeonWasAttacked message)
        {
            // A lost orb counts only when the raid broke through the defence and carries an orb.
            if (!message.result.isSuccessful && message.result.stolenOrb > 0)
            {
                _dataProvider.data.pvp.lostOrbsCount++;
                
                // The event goes out only when the lost-orb count has changed.
                PublishEvents(new ZProfileEventPvpDataChanged()
                {
                    data = _dataProvider.data.pvp,
                    initiator = "pvp"
                });
            }
        }

        private void ScheduleAttack(int userLevel)
        {
            var tableSettings = ZSettingsManager.instance.GetSettings<ZPvpOpponentAttackTableSettings>();
            // No scheduled attack can fall earlier than 20 minutes from now.
            var nextAvailableTime = ZNewGlob<ZTimeManager>.instance.nowUtc + TimeSpan.FromMinutes(20.0D);

            var result = new List<DateTime>();
            // If the table has no row for this level, the list stays empty; it is still saved and
            // announced.
            var settings = tableSettings.attacksSettings.Find(x => x.userLevel == userLevel);

            if (settings != null)
            {
                // The 12-hour window is cut into slots one period long, with the fraction dropped:
                // a 2-hour period gives 6 slots and a 5-hour period gives 2.
                int attackCount = (int) ((float)_attackAvailablePeriod.Ticks / (float)settings.period.Ticks);

                for (int attackIndex = 0; attackIndex < attackCount; attackIndex++)
                {
                    // maxLimit caps the attacks kept, however many slots succeed their roll.
                    if (result.Count >= settings.maxLimit)
                    {
                        break;
                    }

                    // Each slot gets its own independent roll against the row's probability.
                    if (ZMath.Random0_1() < settings.probability)
                    {
                        var offset = ZRandomUtility.Range(0, (int)settings.period.TotalSeconds + 1);
                        // Slot index times period plus the random offset gives the attack time.
                        // For example, index 3, a 2-hour period and a 600-second offset put the
                        // attack 6 hours 10 minutes after the 20-minute floor.
                        var groupOffset = TimeSpan.FromTicks(attackIndex * settings.period.Ticks) + TimeSpan.FromSeconds(offset);
                        var attackTime = nextAvailableTime + groupOffset;
                        
                        result.Add(attackTime);
                    }
                }
            }
            
            SaveAttackTimes(result);
        }
        
        private void CheckAttack()
        {
            var matchmakingSettings = ZSettingsManager.instance.GetSettings<ZPvpMatchmakingSettings>();
            var attackTimes = LoadAttackTimes();
            var now = ZNewGlob<ZTimeManager>.instance.nowUtc;
            var gold = _dataProvider.data.consumables.gold;
            // A quarter of the gold, truncated: 2010 gold gives a bank of 502.
            var bankAmount = (int)(_dataProvider.data.consumables.gold / 4.0F);
            var ritualData = _dataProvider.data.ritual;
            bool isRitualOn = ritualData.state == ZProfileDataRitual.State.Executing;
            
            for (int index = 0; index < attackTimes.Count; index++)
            {
                // Attacks still in the future are skipped, and so are attacks at or before the
                // shield's end time, so shielded attacks are dropped.
                if (attackTimes[index] > now || attackTimes[index] <= _dataProvider.data.shield.endTime)
                {
                    continue;
                }

                // This is a break, not a skip: once the bank is 500 or less with no ritual
                // running, no later attack in the list resolves. For example, 2000 gold gives 500
                // and stops the loop.
                if (!isRitualOn && _minGoldLimit >= bankAmount)
                {
                    break;
                }

                var level = matchmakingSettings.GetLevel(_dataProvider.data.progress.level);
                var bot = new ZBotOpponent(ZNameRandomGenerator.GetNickname(), level);
                bot.Reset();

                var dungeonData = _dataProvider.data.dungeon;
                // The dungeon is built from defence inventory entries 0 and 1, so at least two
                // entries must exist.
                var dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(
                    _dataProvider.data.user.name,
                    dungeonData.objectsGrades,
                    _dataProvider.data.defence.inventory[0].map,
                    _dataProvider.data.defence.inventory[1].map
                );

                var defenceDungeonResult = new ZProfileDataDefenceDungeonResult()
                {
                    userName = bot.name,
                    userLevel = bot.level,
                    stolenOrb = 0,
                    userPower = bot.power,

                };

                // The bot clears rooms in order, carrying its health between them, and stops after
                // the first room that leaves it at 0 or below.
                for (int roomIndex = 0; roomIndex < dungeonSettings.rooms.Count; roomIndex++)
                {
                    var room = dungeonSettings.rooms[roomIndex];
                    var explorationSetting = dungeonSettings.roomsExplorationSettings[roomIndex];

                    // Health is read before Explore so the room result records both ends of that
                    // room.
                    int baseHealth = bot.health;
                    var explorationResult = bot.Explore(room, explorationSetting);

                    defenceDungeonResult.roomResults.Add(new ZProfileDataDefenceExplorationRoomResult()
                    {
                        inflictedDamageObjects = explorationResult.inflictedDamageObjects,
                        startHealthValue = baseHealth,
                        finishHealthValue = explorationResult.health
                    });

                    if (explorationResult.health <= 0)
                    {
                        break;
                    }
                }

                // The last recorded room decides the outcome, because it is where the bot either
                // died or finished the dungeon.
                var result = defenceDungeonResult.roomResults.FindLast(x => x != null);
                // isSuccessful is true when the bot died, and then no gold is taken; a surviving
                // bot takes the whole current bank.
                defenceDungeonResult.isSuccessful = result.finishHealthValue <= 0;
                defenceDungeonResult.stolenGold = result.finishHealthValue <= 0 ? 0 : bankAmount;

                var ritualPower = _dataProvider.data.ritual.GetPower();
                var botPower = bot.power;
                // This is the bot's share of the combined power: bot 30 against ritual 70 gives
                // 0.3. A bot power of 0 or below gives 1.0.
                var chance = botPower <= 0 ? 1.0F : ((float)botPower / (ritualPower + botPower));
                int stolen = 0;

                // Orbs can be taken only from a ritual that is still executing, and only by a bot
                // that survived the dungeon.
                if (isRitualOn && result.finishHealthValue > 0)
                {
                    var ritualSettings = ZSettingsManager.instance.GetSettings<ZRitualTableSettings>();
                    var reduceTime = ritualData.reduceList.Sum(x => x.value.Ticks);
                    // The ritual end is its start, minus the summed reductions, plus the pause
                    // time, plus the duration for its total orb count; only attacks before that
                    // end threaten an orb.
                    var end = ritualData.ritualStartTime - TimeSpan.FromTicks(reduceTime) + ritualData.pauseTime + ritualSettings.GetRitualSettings(ritualData.GetTotalRitualOrb()).duration;

                    if (end > attackTimes[index])
                    {
                        var slotIndex = ZRandomUtility.Range(0, ritualData.slotIds.Count);
                        var slotId = ritualData.slotIds[slotIndex];
                        var needCheckAgain = false;
                        float coefficient = 0.5F;

                        // A hit takes the slot's orb value; a miss retries with probability 0.5.
                        // With chance 0.3, a miss retries 0.7 × 0.5 = 0.35 of the time, so the
                        // overall theft chance is 0.3 / 0.65 ≈ 0.46.
                        do
                        {
                            var sampleChance = ZMath.Random0_1();
                            
                            if (sampleChance <= chance)
                            {
                                stolen = _dataProvider.data.ritual.orbsContainer.GetOrbValue(slotId);
                                // Clearing the flag means later attacks in this run can steal no
                                // orb, and the bank limit above applies to them again.
                                isRitualOn = false;
                                needCheckAgain = false;
                            }
                            else
                            {
                                needCheckAgain = ZMath.Random0_1() <= coefficient;
                            }
                        } while (needCheckAgain);
                        
                        // The chosen slot is recorded even when no orb was taken.
                        defenceDungeonResult.orbSlotId = slotId;
                    }
                }

                defenceDungeonResult.stolenOrb = stolen;
                // Gold is reduced only in this local copy, so later attacks in the same run see a
                // smaller bank; the published command carries the loss to the profile.
                gold = gold - defenceDungeonResult.stolenGold;
                bankAmount = (int)(gold / 4.0F);

                // Each resolved attack is sent as its own command, stamped with its scheduled time
                // rather than now.
                PublishCommands(new ZProfileCmdDefenceDungeonAttack()
                {
                    result = defenceDungeonResult,
                    time = attackTimes[index]
                });
            }
        }

        private List<DateTime> LoadAttackTimes()
        {
            string attackTimesJson = ZPlayerPrefs.GetString(_attackTimesKey);

            // A missing or empty key loads as an empty list.
            return !string.IsNullOrEmpty(attackTimesJson)
                ? JsonConvert.DeserializeObject<List<DateTime>>(attackTimesJson)
                : new List<DateTime>();
        }

        private void SaveAttackTimes(List<DateTime> attackTimes)
        {
            string json = JsonConvert.SerializeObject(attackTimes);
            ZPlayerPrefs.SetString(_attackTimesKey, json);
            // Saved at once so the schedule survives a restart before the next check.
            ZPlayerPrefs.Save();
            
            // Listeners receive the new times together with the current time, so they can work out
            // how long until each attack.
            PublishEvents(new ZProfileEventDefenceDungeonAttackScheduled()
            {
                currentTime = ZNewGlob<ZTimeManager>.instance.nowUtc,
                attackTimes = attackTimes
            });
        }

        private void ClearAttackTimes()
        {
            // Only the stored schedule is removed; no event is published here, so listeners learn
            // the new times from the save that follows.
            ZPlayerPrefs.DeleteKey(_attackTimesKey);
            ZPlayerPrefs.Save();
        }

        private static readonly string _attackTimesKey = "attack_times";
        /// <summary>
        /// The 12-hour window that ScheduleAttack divides into attack slots.
        /// </summary>
        private static readonly TimeSpan _attackAvailablePeriod = TimeSpan.FromDays(0.5d);
    }
}
