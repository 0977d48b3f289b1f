/*
 * Decides which offers in a group are currently allowed by evaluating each offer's configured
 * conditions against the player profile, settings tables and an injected clock. CheckOffers walks
 * the group, CheckOfferInGroup wraps each condition in a ZConditionContext, and CheckOne
 * dispatches it by condition id to a checker from a table built in the constructor. Most checkers
 * read one number from the profile, resolve the threshold through ResolveConditionParam and
 * compare the two with ApplyOperation using the condition's operator string. An offer passes only
 * when every one of its conditions passes; an unknown condition id or operator counts as a
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.AppLogic.Upgrade;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.League.Server.Profile;
using FenriNo.Common.Handlers;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Offer.Common.Logic
{
    public class ZOfferConditionChecker 
    {
        /// <summary>
        /// Built fresh for each condition; offersGroup is the whole list being checked, which the
        /// group cooldown checker walks.
        /// </summary>
        public class ZConditionContext
        {
            public string offerId = string.Empty;
            public ZOfferType offerType;
            public ZOfferConditionSettings conditionSettings;
            public List<ZNodeSettings.ZOfferInfo> offersGroup;
        }

        /// <summary>
        /// Maps a condition id from settings to its checker; ids not present here make CheckOne
        /// return false.
        /// </summary>
        private Dictionary<string, Func<ZConditionContext, bool>> _conditionConstuctorsDict;
        /// <summary>
        /// Maps the args of a "process" condition to a test of whether that process is currently
        /// running.
        /// </summary>
        private Dictionary<string, Func<bool>> _processCheckersDict;
        /// <summary>
        /// Maps special args strings to values computed at check time, which replace the configured
        /// param in ResolveConditionParam.
        /// </summary>
        private Dictionary<string, Func<double>> _argsToValueDict;
        private ZProfileData _profile;
        /// <summary>
        /// Every time-based check calls this instead of reading the system clock, so all of them
        /// share the clock the caller passes in.
        /// </summary>
        Func<DateTime> _getTimeNowUtc;


        public ZOfferConditionChecker(ZProfileData profile, Func<DateTime> getTimeNowUtc)
        {
            this._profile = profile;
            this._getTimeNowUtc = getTimeNowUtc;

            // players_level and players_level_module both map to checkers that make the same
            // comparison on progress.level.
            _conditionConstuctorsDict = new Dictionary<string, Func<ZConditionContext, bool>>()
            {
                {"last_node_delta", CheckLastNodeCooldown },
                {"gold" , CheckGold },
                {"gems" , CheckGems },
                {"offer_cooldown" , CheckOfferCooldown },
                {"offer_group_cooldown" , CheckOfferGroupCooldown },
                {"league_place" , CheckLeaguePlace },
                {"players_level" , CheckPlayerLevel },
                {"keys_amount" , CheckKeys },
                {"chip_amount" , CheckChipsAmmount },
                {"league_time", CheckLeagueTime },
                {"powerup_amount" , CheckPowerupAmmount },
                {"login_times" , CheckLoginTimes },
                {"process" , CheckIsProcessInProgress },
                { "maps_in_defence", CheckMapsInDefence},
                {"shield_duration", CheckShieldDuration },
                {"any_powerup_amount", CheckAnyPowerupAmmount },
                {"sealed_map_amount", CheckMapsSealed },

                {"monster_upgrades_available",  CheckMonsterUpgradesAvailable },
                {"hero_upgrades_available",  CheckHeroUpgradesAvailable },

                {"players_level_module", CheckPlayerLevelModule },

            };


            _processCheckersDict = new Dictionary<string, Func<bool>>()
            {
                { "melting", IsMeltingInProgress},
                {"chest_unlocking", IsChestUnlockingInProgress},
                {"unsealing", IsUnsealingInProgress}
            };

            _argsToValueDict = new Dictionary<string, Func<double>>()
            {
                { "melting_boost_value", GetMeltingBoostValue }
            };
        }

        /// <summary>
        /// Returns, in input order, the offers whose conditions all pass; an empty input gives an
        /// empty list. Each offer is looked up again by id in offersToCheck, so with duplicate ids
        /// every copy is judged by the first copy's conditions.
        /// </summary>
        public List<ZNodeSettings.ZOfferInfo> CheckOffers(ZOfferType offerType, List<ZNodeSettings.ZOfferInfo> offersToCheck)
        {
            List<ZNodeSettings.ZOfferInfo> resultList = new List<ZNodeSettings.ZOfferInfo>();


            var list = offersToCheck.ToList();
            foreach (ZNodeSettings.ZOfferInfo info in list)
            {
                var success = CheckOfferInGroup(offerType, info.offerId, offersToCheck);
                if (success)  //если пока разрешен
                {
                    resultList.Add(info);
                }
            }
           
            return resultList;
        }

        /// <summary>
        /// A condition id with no registered checker returns false, so an unsupported id blocks the
        /// offer.
        /// </summary>
        private bool CheckOne(ZConditionContext context)
        {
            bool result = false;
            if (_conditionConstuctorsDict.ContainsKey(context.conditionSettings.id))
            {
                result = _conditionConstuctorsDict[context.conditionSettings.id].Invoke(context);
            }
            return result;
        }

        /// <summary>
        /// Stops at the first failing condition; an offer with an empty conditions list passes.
        /// CheckOffers always passes an id taken from the same list, so Find succeeds there.
        /// </summary>
        private bool CheckOfferInGroup(ZOfferType offerType, string offerId, List<ZNodeSettings.ZOfferInfo> offersGroup)
        {
            bool good = true;
            ZNodeSettings.ZOfferInfo foundInfo = offersGroup.Find(x => x.offerId == offerId);
            foreach (ZOfferConditionSettings cs in foundInfo.conditions)
            {
                // A new context per condition is needed because CheckOfferGroupCooldown overwrites
                // offerId in the context it receives.
                ZConditionContext context = new ZConditionContext()
                {
                    conditionSettings = cs, 
                    offerId = foundInfo.offerId, 
                    offerType = offerType, 
                    offersGroup = offersGroup
                };
                if (!CheckOne(context))
                {
                    good = false;
                    break;
                }
            }

            return good;
        }

        /// <summary>
        /// Estimates the gems still owed for the active ritual: elapsed time is now minus start,
        /// plus summed reductions, minus pause time; progress is elapsed over duration, capped at
        /// 1, and the result is the ceiling of the remaining fraction times the ritual's gems.
        /// Example: duration 60 min, 15 min elapsed, no reductions or pause, gems 10 gives progress
        /// 0.25 and ceil(0.75 * 10) = 8.
        /// </summary>
        private double GetMeltingBoostValue()
        {
            ZRitualTableSettings ritualTable = ZSettingsManager.instance.GetSettings<ZRitualTableSettings>();
           
            ZProfileDataRitual ritualProfile = _profile.ritual;
            // The active ritual is chosen from the table by the profile's total orb count.
            ZRitualSettings activeRitual = ritualTable.GetRitualSettings(ritualProfile.GetTotalRitualOrb());

            // Reductions are summed in ticks, so each one counts as time already passed.
            TimeSpan ritualsAccelerations = TimeSpan.FromTicks(ritualProfile.reduceList.Sum(x => x.value.Ticks));
            var ritualStartTime = ritualProfile.ritualStartTime;
            var ritualPauseTime = ritualProfile.pauseTime;
            var nowTime = _getTimeNowUtc.Invoke();


            var dt1 = nowTime - ritualStartTime;
            TimeSpan timeLeft = dt1 + ritualsAccelerations - ritualPauseTime;
            if(ritualStartTime + activeRitual.duration + ritualPauseTime - nowTime - ritualsAccelerations < TimeSpan.Zero)
            {
                var a = TimeSpan.Zero;
            }

            // Once elapsed time reaches the duration, progress is 1 and the returned boost is 0.
            float meltingProgress = timeLeft <= activeRitual.duration ? (float)timeLeft.Ticks / activeRitual.duration.Ticks : 1f;
            int gemsPenalty = activeRitual.gems;
            int meltingGemsBoost = (int) System.Math.Ceiling((1 - meltingProgress) * gemsPenalty);
            return meltingGemsBoost;
        }


        /// <summary>
        /// Compares the minutes since the last node of this offer type ended with the threshold.
        /// With no recorded end time DateTime.MinValue is used, so the elapsed minutes are huge and
        /// a "&gt;" or "&gt;=" condition passes.
        /// </summary>
        private bool CheckLastNodeCooldown(ZConditionContext context)
        {
            bool result = false;
            var str = new StringBuilder();
            str.AppendFormat("Check condition id [{0}]\n", context.conditionSettings.id);
            var nowTimeUtc = _getTimeNowUtc.Invoke();
            DateTime lastNodeEndTime = nowTimeUtc;
            if (_profile.offer.lastNodeEndTime.ContainsKey(context.offerType))
            {
                lastNodeEndTime = _profile.offer.lastNodeEndTime[context.offerType];
            }
            else
            {
                lastNodeEndTime = DateTime.MinValue;
            }

            double curMinutes = nowTimeUtc.Subtract(lastNodeEndTime).TotalMinutes;
            double curValue = ResolveConditionParam(context);
            result = ApplyOperation(context.conditionSettings.operation, curMinutes, curValue);
            str.AppendFormat("now date time [{0}]\nlast node end time[{1}]\npassed minutes [{2}], checking [{2} {3} {4}] = [{5}]",
                nowTimeUtc.ToString(), lastNodeEndTime, curMinutes, context.conditionSettings.operation, curValue, result);
           
            return result;
        }

        private bool CheckGold(ZConditionContext context)
        {
            string operation = context.conditionSettings.operation;
            double curValue = _profile.consumables.gold;
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(operation, curValue, goodValue);
        }

        private bool CheckGems(ZConditionContext context)
        {
            string operation = context.conditionSettings.operation;
            double curValue = _profile.consumables.gems;
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(operation, curValue, goodValue);
        }

        private bool CheckKeys(ZConditionContext context)
        {
            string operation = context.conditionSettings.operation;
            double curValue = _profile.consumables.keys.value;
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(operation, curValue, goodValue);
        }

        /// <summary>
        /// Minutes since the player last decided on this offer; an offer never decided on uses
        /// DateTime.MinValue, giving a very large gap that passes a "&gt;=" N check.
        /// </summary>
        private bool CheckOfferCooldown(ZConditionContext context)
        {
            DateTime lastTime = DateTime.MinValue;
            if (_profile.offer.offerDecisionTime.ContainsKey(context.offerId))
            {
                lastTime = _profile.offer.offerDecisionTime[context.offerId];
            }
            double curValue = (_getTimeNowUtc.Invoke()).Subtract(lastTime).TotalMinutes;
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(context.conditionSettings.operation, curValue, goodValue);
        }

        /// <summary>
        /// Applies the offer cooldown to every offer in the group with the same operator and
        /// threshold, failing as soon as one fails; it writes each checked offer's id into
        /// context.offerId, leaving the last one there.
        /// </summary>
        private bool CheckOfferGroupCooldown(ZConditionContext context)
        {
            bool result = true;
            foreach (ZNodeSettings.ZOfferInfo otherOfferInfo in context.offersGroup)
            {
                context.offerId = otherOfferInfo.offerId;
                if (!CheckOfferCooldown(context))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        private bool CheckLoginTimes(ZConditionContext context)
        {
            string operation = context.conditionSettings.operation;
            
            double curValue = _profile.offer.loginsCount;
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(context.conditionSettings.operation, curValue, goodValue);
        }

        private bool CheckPlayerLevel(ZConditionContext context)
        {
            string operation = context.conditionSettings.operation;
            double curValue = _profile.progress.level;
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(operation, curValue, goodValue);
        }

        /// <summary>
        /// args names a ZLeagueSettings.Type member whose numeric value must equal the current
        /// league id; Enum.Parse throws for a name that is not a member. Ranks are keyed by the
        /// league id as a string. In a different league, or with no rank recorded, the check fails
        /// whatever the operator.
        /// </summary>
        private bool CheckLeaguePlace(ZConditionContext context)
        {
            bool result = false;
            int currentLeagueId = _profile.league.leagueIdCurrent;
            int expectedLeagueId = (int)Enum.Parse(typeof(ZLeagueSettings.Type), context.conditionSettings.args);
            int curPlaceValue = -1;
            double placeThreshold = ResolveConditionParam(context);

            if (currentLeagueId == expectedLeagueId)
            {
                if(_profile.league.leagueRank.ContainsKey(currentLeagueId.ToString()))
                {
                    curPlaceValue = _profile.league.leagueRank[currentLeagueId.ToString()];
                    result = ApplyOperation(context.conditionSettings.operation, curPlaceValue, placeThreshold);
                }
            }
            return result;
        }

        private bool CheckChipsAmmount(ZConditionContext context)
        {
            // A chip key absent from the profile counts as zero chips.
            int curValue = _profile.consumables.chips.ContainsKey(context.conditionSettings.args) ? _profile.consumables.chips[context.conditionSettings.args] : 0;
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(context.conditionSettings.operation, curValue, goodValue);
        }

        /// <summary>
        /// args must name a ZGpPowerUpType; a power-up type with no entry in the dictionary is not
        /// treated as zero, and the indexer throws KeyNotFoundException.
        /// </summary>
        private bool CheckPowerupAmmount(ZConditionContext context)
        {
            ZGpPowerUpType expectedPowerUpType = (ZGpPowerUpType)Enum.Parse(typeof(ZGpPowerUpType), context.conditionSettings.args);
            double curValue = _profile.consumables.powerUps[expectedPowerUpType];
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(context.conditionSettings.operation, curValue, goodValue);
        }

        /// <summary>
        /// Counts inventory entries whose index is 0 or 1 and that hold either no map or the base
        /// room map from defence settings, then compares that count with the threshold.
        /// </summary>
        private bool CheckMapsInDefence(ZConditionContext args)
        {
            var settings = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>();
            int mapCount = _profile.defence.inventory.Count(x => (x.index == 0 || x.index == 1) && (x.map == null || x.map.id == settings.baseRoomId));
            double goodValue = ResolveConditionParam(args);
            return ApplyOperation(args.conditionSettings.operation, mapCount, goodValue);
        }

        private bool CheckMapsSealed(ZConditionContext args)
        {
            double mapCount = _profile.defence.sealedMaps.Count;
            double goodValue = ResolveConditionParam(args);
            return ApplyOperation(args.conditionSettings.operation, mapCount, goodValue);
        }

        private bool CheckMonsterUpgradesAvailable(ZConditionContext context)
        {
            return CheckUpgrades(context, ZUpgradeGroup.Objects);
        }

        private bool CheckHeroUpgradesAvailable(ZConditionContext context)
        {
            return CheckUpgrades(context, ZUpgradeGroup.Dungeon);
        }

        /// <summary>
        /// Minutes left until the shield ends; this goes negative once the shield has expired, so
        /// "&gt; 0" means the shield is still up.
        /// </summary>
        private bool CheckShieldDuration(ZConditionContext args)
        {
            var spawnDiff = _profile.shield.endTime - _getTimeNowUtc.Invoke();
            double mapCount = spawnDiff.TotalMinutes;
            double goodValue = ResolveConditionParam(args);
            return ApplyOperation(args.conditionSettings.operation, mapCount, goodValue);
        }

        /// <summary>
        /// Passes if any single power-up count satisfies the comparison, stopping at the first
        /// match; with no power-ups at all it fails.
        /// </summary>
        private bool CheckAnyPowerupAmmount(ZConditionContext context)
        {
            bool result = false;
            Dictionary<ZGpPowerUpType, int> powerUps = _profile.consumables.powerUps;
            double goodValue = ResolveConditionParam(context);
            int curValue = -1;
            foreach (KeyValuePair<ZGpPowerUpType, int> kvp in powerUps)
            {
                curValue = kvp.Value;
                result = ApplyOperation(context.conditionSettings.operation, curValue, goodValue);
                if (result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// args picks a process from _processCheckersDict, whose state becomes 1 or 0, and param is
        /// compared directly without ResolveConditionParam. For example args "melting" with "=" and
        /// 1 passes only while the ritual is executing. An args value not in the dictionary throws
        /// KeyNotFoundException.
        /// </summary>
        private bool CheckIsProcessInProgress(ZConditionContext context)
        {
            string processId = context.conditionSettings.args;
            double goodValue = context.conditionSettings.param;
            double isProcessInProgress = _processCheckersDict[processId].Invoke() ? 1 : 0;
            return ApplyOperation(context.conditionSettings.operation, isProcessInProgress, goodValue);
        }

        private bool IsMeltingInProgress()
        {
            bool result = false;

            if (_profile.ritual.state == ZProfileDataRitual.State.Executing)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A computed value replaces param only when args is a key of _argsToValueDict; other args,
        /// such as a league type or chip key that other checkers read, leave the configured param
        /// as the threshold.
        /// </summary>
        private double ResolveConditionParam(ZConditionContext context)
        {
            double param = context.conditionSettings.param;
            string args = context.conditionSettings.args;

            if (!string.IsNullOrEmpty(args) && args.Length > 1 && _argsToValueDict.ContainsKey(args))
            {
                param = _argsToValueDict[args].Invoke();
            }

            return param;
        }

        /// <summary>
        /// True as soon as any chest slot is unlocking; no slots gives false.
        /// </summary>
        private bool IsChestUnlockingInProgress()
        {
            bool result = false;
            foreach (ZProfileDataChestSlot slot in _profile.chest.slots)
            {
                if (slot.state == ZProfileDataChestSlot.State.Unlocking)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        private bool IsUnsealingInProgress()
        {
            return _profile.defence.unsealing.isExecuting;
        }

        /// <summary>
        /// Both upgrade checkers compare the number of object keys in the group whose next grade
        /// can be started now.
        /// </summary>
        private bool CheckUpgrades(ZConditionContext context, ZUpgradeGroup upgradeGroup)
        {
            int availableMonsterUpgrades = GetCountUpgradeAvailable(upgradeGroup);
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(context.conditionSettings.operation, availableMonsterUpgrades, goodValue);
        }

        private bool CheckPlayerLevelModule(ZConditionContext context)
        {
            string operation = context.conditionSettings.operation;
            double curValue = _profile.progress.level;
            double goodValue = ResolveConditionParam(context);
            return ApplyOperation(operation, curValue, goodValue);
        }

        /// <summary>
        /// Starts from the keys whose next grade exists and has enough chips, then drops the key
        /// currently being upgraded, so a running upgrade is not counted. Example: three ready
        /// keys, one of them executing, gives 2.
        /// </summary>
        private int GetCountUpgradeAvailable(ZUpgradeGroup group)
        {
            List<string> objectkeys = GetObjectKeysWithAvailableUpgrades(group);

            string executingUpgradeId = GetExecutingUpgradeId(group);
            if(!string.IsNullOrEmpty(executingUpgradeId))
            {
                var upgradeSettings = ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>();
                var executingUpgrade = upgradeSettings.items.FirstOrDefault(x => x.id == executingUpgradeId);
                if(executingUpgrade != null)
                {
                    objectkeys.RemoveAll(x => x == executingUpgrade.targetObjectKey);
                }
            }

            return objectkeys.Count;
        }

        /// <summary>
        /// Takes the first profile upgrade item in this group; with no upgrades section or no
        /// matching item it returns an empty string, which skips the removal in
        /// GetCountUpgradeAvailable.
        /// </summary>
        private string GetExecutingUpgradeId(ZUpgradeGroup group)
        {
            ZProfileDataUpgradeInfo upgrade = _profile.upgrades?.items.Find(x => x.group == group);
            if(upgrade != null)
            {
                return upgrade.id;
            }

            return string.Empty;
        }

        /// <summary>
        /// A key qualifies when the settings table has an upgrade for it in this group at current
        /// grade plus one and the chip progress toward that grade has reached 1.
        /// </summary>
        private List<string> GetObjectKeysWithAvailableUpgrades(ZUpgradeGroup group)
        {
            List<string> objectkeys = new List<string>();

            foreach (string objectkey in ZUpgradeGroupUtility.GetKeysByGroup(group))
            {
                int currentGrade = GetCurrentGrade(objectkey);
                ZUpgradeSettings[] upgrades = ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>().items.ToArray();

                ZUpgradeSettings upgradeSettings = upgrades.FirstOrDefault(x => (x.targetObjectKey == objectkey) && (x.grade == currentGrade + 1) && (x.group == group));

                ZChipProgress progress = GetUpgradeChipProgress(objectkey);
                if (progress.value >= 1f && upgradeSettings != null)
                {
                    objectkeys.Add(objectkey);
                }
            }

            return objectkeys;
        }

        /// <summary>
        /// A key with no recorded grade, or a profile with no upgrades section, counts as grade 1,
        /// so the next grade looked up is 2.
        /// </summary>
        private int GetCurrentGrade(string objectKey)
        {
            int result = 1;

            if (_profile.upgrades != null)
            {
                if (_profile.upgrades.grades.ContainsKey(objectKey))
                {
                    result = _profile.upgrades.grades[objectKey];
                }
            }

            return result;
        }

        /// <summary>
        /// Progress is owned chips over the chips required for the next grade, capped at 1: 30 of
        /// 40 chips gives 0.75 and 50 of 40 gives 1. With no next grade in the table it returns
        /// ZChipProgress.empty, whose value decides whether the key qualifies.
        /// </summary>
        private ZChipProgress GetUpgradeChipProgress(string objectKey)
        {
            ZUpgradeSettings[] upgrades = ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>().GetUpgradesByObjectKey(objectKey);

            int currentGrade = GetCurrentGrade(objectKey);

            ZUpgradeSettings upgradeSettings = upgrades.FirstOrDefault(x => x.grade == currentGrade + 1);
            ZChipProgress result;
            if(upgradeSettings != null)
            {
                Dictionary<string, int> consumableChips = new Dictionary<string, int>(_profile.consumables.chips);
                int availableChips = consumableChips.ContainsKey(objectKey) ? consumableChips[objectKey] : 0;
                int requiredChips = upgradeSettings.chipsCount;

                float progress = Math.Min(availableChips / (float)requiredChips, 1);

                result = new ZChipProgress()
                {
                    availableChips = availableChips,
                    requiredChips = requiredChips,
                    value = progress,
                    upgradeGrade = currentGrade
                };
            }
            else
            {
                result = ZChipProgress.empty;
            }

            return result;
        }


        /// <summary>
        /// Reads remaining league minutes from the league system of the global profile handler
        /// rather than from _profile, and uses param directly as the threshold without
        /// ResolveConditionParam.
        /// </summary>
        private static bool CheckLeagueTime(ZConditionContext context)
        {
            var leagueProfileSystem = ZNewGlob<ZProfileHandler>.instance.holder.GetSystem<ZProfileSystemLeague>();
            double curRemainigTime = leagueProfileSystem.GetLeftMinutes();

            double goodValue = context.conditionSettings.param;
            return ApplyOperation(context.conditionSettings.operation, curRemainigTime, goodValue);
        }


        /// <summary>
        /// Supports =, &gt;, &gt;=, &lt;, &lt;=, != and %, where % passes when a is a multiple of
        /// b: 12 % 4 passes and 13 % 4 fails; with b of 0 the remainder is NaN, so % fails. Any
        /// other operator string returns false, and equality compares the doubles exactly.
        /// </summary>
        private static bool ApplyOperation(string operation, double a, double b)
        {

            bool result = false;

            switch (operation)
            {
                case "=":
                    result = a == b;
                    break;
                case ">":
                    result = a > b;
                    break;
                case ">=":
                    result = a >= b;
                    break;
                case "<":
                    result = a < b;
                    break;
                case "<=":
                    result = a <= b;
                    break;
                case "!=":
                    result = a != b;
                    break;
                case "%":
                    result = a % b ==0;
                    break;

            }
            return result;
        }

    }
}
