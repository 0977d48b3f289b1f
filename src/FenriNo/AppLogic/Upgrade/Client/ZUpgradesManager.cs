/*
 * Tracks the player's running upgrades on the client: which upgrade runs in each group, how far it
 * has progressed, and which objects have enough chips for their next grade. After DoLoad it
 * listens for the started, updated and completed profile events and for the profile_set and logout
 * notices. Profile setup copies the profile's upgrade data into _profileData and starts one timer
 * job per running upgrade in _upradeJobs. When a timer ends, ZJobUpgradeUpdate runs, and the timer
 * is restarted if the profile reports the upgrade as updated. Received profile events are kept in
 * _eventHolder, and listeners are told through the four public events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using JalriNor.Global;
using FenriNo.Common.Managers;
using FenriNo.Profile;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using JalriNor;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Messages;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Time.Client;
using FenriNo.AppLogic.Time.Common;

namespace FenriNo.AppLogic.Upgrade.Client
{
    public class ZUpgradesManager : ZNewGlob<ZUpgradesManager>,

        ZIEventHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeUpdated>,
        ZIEventHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeCompleted>,
        ZIEventHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStarted>
    {
        // Sets upon login and cleared on logout
        public event Action setup;
        /// <summary>
        /// Raised on logout after profile data and timers have been cleared.
        /// </summary>
        public event Action cleanup;
        /// <summary>
        /// Raised with the upgrade's table settings once the completion has been applied to the
        /// grades and the running list.
        /// </summary>
        public event Action<ZUpgradeSettings> upgradeCompleted;
        /// <summary>
        /// Raised with the upgrade's table settings after its timer has started and it has been
        /// added to the running list.
        /// </summary>
        public event Action<ZUpgradeSettings> upgradeStarted;

        /// <summary>
        /// Snapshot of one upgrade's progress. value is elapsed time divided by the full duration.
        /// </summary>
        public struct ZUpgradeProgress
        {
            public string upgradeId;
            /// <summary>
            /// Returned for a group with no running upgrade: an empty id and all amounts zero.
            /// </summary>
            public static ZUpgradeProgress empty
            {
                get
                {
                    return new ZUpgradeProgress()
                    {
                        upgradeId = "",
                        value = 0,
                        elapsedTime = TimeSpan.Zero,
                        leftTime = TimeSpan.Zero,
                        gemsToComplete = 0,
                    };
                }
            }

            public float value;
            public TimeSpan elapsedTime;
            public TimeSpan leftTime;
            public int gemsToComplete;
        }

        // PUBLIC METHODS: 

        // Interface ZNewGlob<ZUpgradesManager>
        protected override void DoLoad()
        {
            _eventHolder = new ZFileEventStorage<ZProfileEvent>(typeof(ZUpgradesManager).FullName);
            _upradeJobs = new Dictionary<string, ZJobTimeTask>();

            ZEventBus.GetBus ("appLogic").RegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus ("appLogic").RegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeUpdated>(this);
            ZEventBus.GetBus ("appLogic").RegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeCompleted>(this);

            this.SubscribeEvent("profile_set", OnProfileInited);
            this.SubscribeEvent("logout", OnProfileLogout);

            // If the profile was ready before this manager loaded, profile_set has already passed,
            // so setup runs here directly.
            if (JalriNor.Skeleton.ZNewGlob<ZProfileManager>.instance.isInited)
            {
                OnProfileInited(null);
            }
        }

        protected override void DoUnload()
        {
            _eventHolder.Dispose();

            ZEventBus.GetBus ("appLogic").UnRegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus ("appLogic").UnRegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeUpdated>(this);
            ZEventBus.GetBus ("appLogic").UnRegisterHandler<FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeCompleted>(this);

            this.TryUnsubscribeEvent("profile_set", OnProfileInited);
            this.TryUnsubscribeEvent("logout", OnProfileLogout);
        }

        // PUBLIC METHODS:

        // Get progress and time until completion for given upgrade.
        public ZUpgradeProgress GetUpgradeProgress(ZUpgradeGroup group)
        {
            ZUpgradeProgress progress;
            if (this.IsExecuting(group))
            {
                var upgradeId = GetExecutingUpgradeId(group);
                progress = this.GetUpgradeProgress(upgradeId);
            }
            else
            {
                progress = ZUpgradeProgress.empty;
            }
            return progress;
        }

        public ZUpgradeProgress GetUpgradeProgress(string upgradeId)
        {
            // With no timer for the id, leftTime is zero and the upgrade reads as fully elapsed.
            // Example: a 10-minute upgrade with 4 minutes left gives 6 minutes elapsed and a value
            // of 0.6.
            var leftTime = this._upradeJobs.ContainsKey(upgradeId) ? this._upradeJobs[upgradeId].leftTime : TimeSpan.Zero;
            var gemsToComplete = this._upradeJobs.ContainsKey(upgradeId) ? this._upradeJobs[upgradeId].gemsToComplete : 0;
            var upgradeBaseSettings = this.upgradesTable.GetUpgrade(upgradeId);
            var duration = upgradeBaseSettings.duration - leftTime;

            var upgradeProgress = (float)duration.Ticks / (float)upgradeBaseSettings.duration.Ticks;
            return new ZUpgradeProgress()
            {
                upgradeId = upgradeId,
                value = upgradeProgress,
                elapsedTime = duration,
                leftTime = leftTime,
                gemsToComplete = gemsToComplete
            };
        }

        public bool IsExecuting(string upgradeId)
        {
            // Both overloads return false while no profile is loaded, that is, before profile_set
            // or after logout.
            return this._profileData != null && this._profileData.items.Any(x => x.id == upgradeId);
        }

        public bool IsExecuting(ZUpgradeGroup group)
        {
            return this._profileData != null && this._profileData.items.Any(x => x.group == group);
        }

        public string GetExecutingUpgradeId(ZUpgradeGroup group)
        {
            // Returns the id of the first running upgrade in the group. Returns an empty string
            // when none runs or no profile is loaded.
            var upgradeInfo = _profileData?.items.Find(x => x.group == group);
            if (upgradeInfo != null)
            {
                return upgradeInfo.id;
            }
            return string.Empty;
        }

        public bool IsUpgradeAvailable(ZUpgradeGroup group)
        {
            return (GetCountUpgradeAvailable(group) > 0);
        }

        public int GetCountUpgradeAvailable(ZUpgradeGroup group)
        {
            // The object already being upgraded in this group is not counted. Example: if objects
            // A and B have full chips and the running upgrade targets A, the count is 1.
            List<string> keys = GetObjectKeysWithAvailableUpgrades(group);
            var currentUpgradeId = GetExecutingUpgradeId(group);
            if (!string.IsNullOrEmpty(currentUpgradeId))
            {
                var currentUpgrade = upgradesTable.items.FirstOrDefault(x => x.id == currentUpgradeId);
                if (currentUpgrade != null)
                {
                    keys.RemoveAll(x => x == currentUpgrade.targetObjectKey);
                }
            }
            return keys.Count;
        }

        public List<string> GetObjectKeysWithAvailableUpgrades(ZUpgradeGroup group)
        {
            List<string> keys = new List<string>();
            foreach (string objectkey in ZUpgradeGroupUtility.GetKeysByGroup(group))
            {
                int currentGrade = GetCurrentGrade(objectkey);
                // An object is listed only when its chips reach the requirement and the table
                // holds its next grade within the same group.
                ZUpgradeSettings nextUpgradeSettings = upgradesTable.items.FirstOrDefault(x => x.targetObjectKey == objectkey && x.grade == currentGrade + 1 && x.group == group);
                if (GetUpgradeChipProgress(objectkey).value >= 1 && nextUpgradeSettings != null)
                {
                    keys.Add(objectkey);
                }
            }

            return keys;
        }

        public int GetCurrentGrade(string objectKey)
        {
            // With no profile loaded the grade reads as 1. With a profile that lacks the key it
            // reads as -1, so the next grade looked up becomes 0.
            int grade = 1;
            if (_profileData != null && !_profileData.grades.TryGetValue(objectKey, out grade))
            {
                grade = -1;
            }
            return grade;
        }

        public ZChipProgress GetUpgradeChipProgress(string objectKey)
        {
            ZUpgradeSettings[] upgradeSettingsSet = upgradesTable.GetUpgradesByObjectKey(objectKey);
            int currentGrade = GetCurrentGrade(objectKey);
            ZUpgradeSettings nextUpgradeSettings = upgradeSettingsSet.FirstOrDefault(x => x.grade == currentGrade + 1);
            if (nextUpgradeSettings != null)
            {
                int availableChips = ZNewGlob<FenriNo.AppLogic.Consumables.Client.ZConsumablesManager>.instance.GetChipsCount(objectKey);
                int requiredChips = nextUpgradeSettings.chipsCount;
                // Capped at 1 so surplus chips show as full progress. Example: 3 of 5 chips gives
                // 0.6, and 7 of 5 gives 1.
                float value = Mathf.Min((float)availableChips / (float)requiredChips, 1.0f);
                return new ZChipProgress()
                {
                    availableChips = availableChips,
                    requiredChips = requiredChips,
                    value = value,
                    upgradeGrade = currentGrade
                };
            }
            else
            {
                return ZChipProgress.empty;
            }
        }

        // Interface ZIEventHandler<ZProfileEventUpgradeStarted>:
        public void Handle(FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeStarted message)
        {
            // The event is stored even when no profile is loaded. The timer and the running entry
            // are added only when a profile is loaded.
            this._eventHolder.Add(message);
            if (_profileData != null)
            {
                // The timer uses the event's own start time, duration and gem cost rather than the
                // table's values.
                this.StartUpgrade(message.upgradeId, message.startTime, message.duration, message.gemsToComplete);
                _profileData.items.Add(new FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileDataUpgradeInfo { id = message.upgradeId, startTime = message.startTime, group = message.group });

                if (this.upgradeStarted != null)
                {
                    ZUpgradeSettings baseSettings = upgradesTable.GetUpgrade(message.upgradeId);
                    this.upgradeStarted(baseSettings);
                }
            }
        }

        // Interface ZIEventHandler<ZProfileEventUpgradeUpdated>:
        public void Handle(FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeUpdated message)
        {
            this._eventHolder.Add(message);
        }

        // Interface ZIEventHandler<ZProfileEventUpgradeCompleted>:
        public void Handle(FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileEventUpgradeCompleted message)
        {
            this._eventHolder.Add(message);
            if (_profileData != null)
            {
                // Requires a timer entry for this id, because the dictionary indexer throws if
                // none exists.
                this._upradeJobs[message.upgradeId].Complete();
                this._upradeJobs.Remove(message.upgradeId);
                _profileData.items.RemoveAll(x => x.id == message.upgradeId);
                _profileData.grades[message.upgradableObjectKey] = message.grade;
                if (this.upgradeCompleted != null)
                {
                    ZUpgradeSettings upgradBaseSettings = this.upgradesTable.GetUpgrade(message.upgradeId);
                    this.upgradeCompleted(upgradBaseSettings);
                    // The stored completion event is removed only when a completion listener
                    // exists. Otherwise it stays in the holder.
                    this._eventHolder.Remove(message);
                }
            }
        }

        // PRIVATE METHODS:

        private void OnProfileInited(ZEventContext eventContext)
        {
            // Settings are reloaded on every profile setup, replacing any copy loaded lazily by
            // upgradesTable.
            _upgradesTableSettings = ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>();
            
            _profileData = JalriNor.Skeleton.ZNewGlob<ZProfileManager>.instance.profile.upgrades;
            
            foreach (var upgrade in _profileData.items)
            {
                var settings = upgradesTable.GetUpgrade(upgrade.id);
                // Upgrades restored from the profile use their stored start time with the table's
                // duration and gem cost.
                this.StartUpgrade(upgrade.id, upgrade.startTime, settings.duration, settings.gemsToComplete);
            }

            isSetuped = true;
            if (this.setup != null)
            {
                setup();
            }
        }

        private void OnProfileLogout(ZEventContext eventContext)
        {
            // With the data cleared, every IsExecuting call returns false until the next
            // profile_set. Stopping all coroutines also ends the timer waits started by
            // StartUpgrade.
            this._profileData = null;
            this._upradeJobs.Clear();
            this.StopAllCoroutines();
            isSetuped = false;
            if (this.cleanup != null)
            {
                cleanup();
            }
        }

        /// <summary>
        /// Replaces any earlier timer for the same id and starts a coroutine bound to the new timer
        /// instance.
        /// </summary>
        private void StartUpgrade(string upgradeId, DateTime startTime, TimeSpan duration, int gemsToComplete)
        {
            this._upradeJobs[upgradeId] = new ZJobTimeTask(startTime, duration, gemsToComplete);
            this.StartCoroutine(this.CoWaitUpgradeCompleted(upgradeId, this._upradeJobs[upgradeId]));
        }

        private IEnumerator CoWaitUpgradeCompleted(string upgradeId, ZJobTimeTask jobTimeTask)
        {
            if (jobTimeTask != null)
            {
                yield return this.ScheduleAndWaitJob(jobTimeTask);
                // The refresh runs only after a successful timer. The completed event also reaches
                // Handle through the bus, so only an updated answer restarts the timer here, using
                // the start time, duration and gem cost it carries.
                if (jobTimeTask.ans != null && jobTimeTask.ans.isSuccessful)
                {
                    var jobUpdateUpgrade = new ZJobUpgradeUpdate(upgradeId);
                    yield return this.ScheduleAndWaitJob(jobUpdateUpgrade);
                    if (jobUpdateUpgrade.ans != null && jobUpdateUpgrade.ans.message is ZProfileEventUpgradeUpdated)
                    {
                        var message = (ZProfileEventUpgradeUpdated)jobUpdateUpgrade.ans.message;
                        StartUpgrade(upgradeId, message.startTime, message.duration, message.gemsToComplete);
                    }
                }
            }
        }

        public ZIEventHolder<ZProfileEvent> eventHolder => _eventHolder;

        /// <summary>
        /// True from profile setup until logout.
        /// </summary>
        public bool isSetuped { get; set; }

        /// <summary>
        /// Loads the table settings on first access if profile setup has not loaded them yet.
        /// </summary>
        public ZUpgradeTableSettings upgradesTable
        {
            get
            {
                if (this._upgradesTableSettings == null)
                {
                    this._upgradesTableSettings = ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>();
                }
                return this._upgradesTableSettings;
            }
        }

        /// <summary>
        /// Store of received profile events, created in DoLoad and disposed in DoUnload.
        /// </summary>
        private ZIEventHolder<ZProfileEvent> _eventHolder;
        private ZUpgradeTableSettings _upgradesTableSettings;
        /// <summary>
        /// Upgrade section of the loaded profile. It is null before profile_set and after logout,
        /// and it is edited in place by the started and completed handlers.
        /// </summary>
        private FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileDataUpgrades _profileData;
        /// <summary>
        /// One timer job per running upgrade id, replaced when a timer restarts and removed on
        /// completion or logout.
        /// </summary>
        private Dictionary<string, ZJobTimeTask> _upradeJobs;
    }
}
