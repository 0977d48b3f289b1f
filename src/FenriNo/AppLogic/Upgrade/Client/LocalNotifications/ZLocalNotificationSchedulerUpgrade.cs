/*
 * Keeps at most one scheduled "upgrade complete" local notification per upgrade group, matched to
 * upgrade start and completion events. The map from group to notification id is stored as JSON in
 * ZPlayerPrefs. It is reread before every check and rewritten after every change, so no copy lives
 * in memory between calls. Setup and cleanup follow the upgrades manager's lifecycle. On setup the
 * component registers with the "appLogic" event bus and rebuilds notifications from each group's
 * remaining upgrade time.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.LocalNotifications.Client;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.LocalNotifications;
using JalriNor.Localization;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Upgrade.Client.LocalNotifications
{
    public class ZLocalNotificationSchedulerUpgrade : ZLocalNotificationSchedulerComponent, 
        ZIEventHandler<ZProfileEventUpgradeStarted>, 
        ZIEventHandler<ZProfileEventUpgradeCompleted>
    {
        /// <summary>
        /// Prefs key for the JSON map of upgrade group to notification id; the getter reads it, and
        /// both the cancel and schedule paths overwrite it.
        /// </summary>
        private const string _completeNotificationIdsKey = "upgrade_complete_notification_ids";

        /// <summary>
        /// If the upgrades manager is already set up, OnSetup runs right away, so registration does
        /// not depend on the setup event firing after this point.
        /// </summary>
        protected override void DoSetup()
        {
            ZNewGlob<ZUpgradesManager>.instance.setup += OnSetup;
            ZNewGlob<ZUpgradesManager>.instance.cleanup += OnCleanup;

            if (ZNewGlob<ZUpgradesManager>.instance.isSetuped)
            {
                OnSetup();
            }
        }

        /// <summary>
        /// Mirrors DoSetup: it unsubscribes, then runs OnCleanup directly if the manager is still
        /// set up, so the bus handlers are removed either way.
        /// </summary>
        protected override void DoCleanup()
        {
            ZNewGlob<ZUpgradesManager>.instance.setup -= OnSetup;
            ZNewGlob<ZUpgradesManager>.instance.cleanup -= OnCleanup;

            if (ZNewGlob<ZUpgradesManager>.instance.isSetuped)
            {
                OnCleanup();
            }
        }

        /// <summary>
        /// Any pending notification for the group is cancelled first, so a restarted upgrade cannot
        /// leave an older notification that still fires.
        /// </summary>
        public void Handle(ZProfileEventUpgradeStarted message)
        {
            if (HasCompleteNotifications(message.group))
            {
                CancelCompleteNotifications(message.group);
            }

            ScheduleCompleteNotification(message.group, message.duration);
        }

        /// <summary>
        /// Completion only cancels; nothing new is scheduled.
        /// </summary>
        public void Handle(ZProfileEventUpgradeCompleted message)
        {
            if (HasCompleteNotifications(message.group))
            {
                CancelCompleteNotifications(message.group);
            }
        }

        /// <summary>
        /// Runs the same cancel-then-reschedule cycle as the started handler for each group, using
        /// the manager's current progress. For example, an upgrade with 90 seconds left gets a
        /// notification at nowUtc plus 90 seconds.
        /// </summary>
        private void OnSetup()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventUpgradeCompleted>(this);

            // Only these two groups are resynced here.
            var groups = new[] { ZUpgradeGroup.Dungeon, ZUpgradeGroup.Objects };

            foreach (var group in groups)
            {
                if (HasCompleteNotifications(group))
                {
                    CancelCompleteNotifications(group);
                }

                if (ZNewGlob<ZUpgradesManager>.instance.IsExecuting(group))
                {
                    var upgradeProgress = ZNewGlob<ZUpgradesManager>.instance.GetUpgradeProgress(group);
                    // An upgrade with zero or negative time left gets no notification.
                    if (upgradeProgress.leftTime > System.TimeSpan.Zero)
                    {
                        ScheduleCompleteNotification(group, upgradeProgress.leftTime);
                    }
                }
            }
        }

        private void OnCleanup()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventUpgradeCompleted>(this);
        }

        /// <summary>
        /// True only when the map has an entry and the scheduler still reports that id. If the
        /// entry is stale, the caller skips cancelling and the entry stays until it is overwritten.
        /// </summary>
        private bool HasCompleteNotifications(ZUpgradeGroup upgradeGroup)
        {
            var ids = GetCompleteNotificationIds();
            return (ids.ContainsKey(upgradeGroup) && scheduler.HasScheduledNotification(ids[upgradeGroup]));
        }

        /// <summary>
        /// The entry is removed and the map saved even if the notification had already fired. When
        /// the group has no entry, prefs are left untouched.
        /// </summary>
        private void CancelCompleteNotifications(ZUpgradeGroup upgradeGroup)
        {
            var ids = GetCompleteNotificationIds();
            if (ids.ContainsKey(upgradeGroup))
            {
                var id = ids[upgradeGroup];
                if (scheduler.HasScheduledNotification(id))
                {
                    scheduler.TryCancelNotificaiton(id);
                }

                ids.Remove(upgradeGroup);

                var serializedIds = JsonConvert.SerializeObject(ids);
                ZPlayerPrefs.SetString(_completeNotificationIdsKey, serializedIds);
            }
        }

        /// <summary>
        /// Returns a fresh dictionary on each call, empty when the key is absent, so callers must
        /// serialize and save their changes.
        /// </summary>
        private Dictionary<ZUpgradeGroup, int> GetCompleteNotificationIds()
        {
            var result = new Dictionary<ZUpgradeGroup, int>();

            if (ZPlayerPrefs.HasKey(_completeNotificationIdsKey))
            {
                var serializedObject = ZPlayerPrefs.GetString(_completeNotificationIdsKey);
                result = JsonConvert.DeserializeObject<Dictionary<ZUpgradeGroup, int>>(serializedObject);
            }

            return result;
        }

        /// <summary>
        /// Fire time is the time manager's nowUtc plus duration. The new id then replaces the
        /// group's entry in the reread map, and the map is saved.
        /// </summary>
        private void ScheduleCompleteNotification(ZUpgradeGroup group, System.TimeSpan duration)
        {
            var notificationId = ZLocalNotificationIdUtility.NewId();
            var localNotificationTitle = ZLocalization.String("notification_title_upgrade_complete");
            var localNotificationText = ZLocalization.String("notification_text_upgrade_complete");

            var notification = new ZLocalNotification
            {
                id = notificationId,
                title = localNotificationTitle,
                message = localNotificationText,
                hasLight = true,
                hasSound = true,
                hasVibration = false,
                fireTime = ZNewGlob<ZTimeManager>.instance.nowUtc + duration
            };

            scheduler.TryScheduleNotification(notification);

            var ids = GetCompleteNotificationIds();
            ids[group] = notificationId;

            var serializedIds = JsonConvert.SerializeObject(ids);

            ZPlayerPrefs.SetString(_completeNotificationIdsKey, serializedIds);
        }
    }
}
