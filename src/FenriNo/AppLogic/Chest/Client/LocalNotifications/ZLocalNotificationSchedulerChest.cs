/*
 * Keeps one chest-unlocking local notification matching the chest profile. It follows the chest
 * manager's setup and cleanup events, and only while the manager is set up does it listen for
 * unlock started, time reduced and completed events on the "appLogic" bus. On setup it reconciles
 * with the profile: if a slot is unlocking with time left, it schedules or re-times the
 * notification, and otherwise it cancels any leftover one. The notification id is stored in
 * ZPlayerPrefs, so it persists across restarts, and it is deleted on cancel.
 */
using System;
using System.Linq;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.LocalNotifications.Client;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.LocalNotifications;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Chest.Client.LocalNotifications
{
    /// <summary>
    /// Local notification scheduler for <see cref="ZChestManager"/>
    /// </summary>
    public class ZLocalNotificationSchedulerChest : ZLocalNotificationSchedulerComponent,
        ZIEventHandler<ZProfileEventChestUnlockingStarted>,
        ZIEventHandler<ZProfileEventChestUnlockingTimeReduced>,
        ZIEventHandler<ZProfileEventChestUnlockingCompleted>
    {
        private const string _unlockingNotificationIdKey = "chest_unlocking_notification_id";

        /// <summary>
        /// Identifire of the chest unlocking notification.
        /// To get unlocking time left use <see cref="ZChestManager.GetUnlockingLeftTime(int)"/>
        /// </summary>
        public int unlockingNotificationId
        {
            // Returns -1 when the key is absent, which HasUnlockingNotification treats as no
            // notification.
            get { return ZPlayerPrefs.GetInt(_unlockingNotificationIdKey, -1); }
            private set { ZPlayerPrefs.SetInt(_unlockingNotificationIdKey, value); }
        }

        protected override void DoSetup()
        {
            // Subscribes first, then runs OnSetup right away if the manager is already set up;
            // otherwise OnSetup waits for the manager's setup event.
            ZNewGlob<ZChestManager>.instance.setup += OnSetup;
            ZNewGlob<ZChestManager>.instance.cleanup += OnCleanup;

            if (ZNewGlob<ZChestManager>.instance.isSetuped)
            {
                OnSetup();
            }
        }

        protected override void DoCleanup()
        {
            ZNewGlob<ZChestManager>.instance.setup -= OnSetup;
            ZNewGlob<ZChestManager>.instance.cleanup -= OnCleanup;

            // Handlers were registered only through OnSetup, so they are unregistered only when
            // the manager is set up.
            if (ZNewGlob<ZChestManager>.instance.isSetuped)
            {
                OnCleanup();
            }
        }

        public void Handle(ZProfileEventChestUnlockingStarted message)
        {
            // Cancel comes before scheduling because scheduling overwrites the stored id, which
            // would leave the old notification with no id to cancel it by.
            if (HasUnlockingNotification())
            {
                CancelUnlockingNotification();
            }

            // Uses the full configured duration for the chest type, not a computed remaining time.
            var chestUnlockingSettings = ZNewGlob<ZChestManager>.instance.GetChestUnlockingSettings(message.chestType);
            ScheduleUnlockingNotification(chestUnlockingSettings.duration);
        }

        public void Handle(ZProfileEventChestUnlockingTimeReduced message)
        {
            if (HasUnlockingNotification())
            {
                CancelUnlockingNotification();
            }

            // Zero or negative time left schedules nothing, and any earlier notification is
            // already cancelled above.
            if (message.leftTime > TimeSpan.Zero)
            {
                ScheduleUnlockingNotification(message.leftTime);
            }
        }

        public void Handle(ZProfileEventChestUnlockingCompleted message)
        {
            if (HasUnlockingNotification())
            {
                CancelUnlockingNotification();
            }
        }

        private void OnSetup()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingStarted>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingTimeReduced>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingCompleted>(this);

            // Рассчитавыем время до конца анлока сундука если таковой есть
            int unlockingChestIndex = ZNewGlob<ZChestManager>.instance.profileData.slots.ToList().FindIndex(
                (x) => x.state == ZProfileDataChestSlot.State.Unlocking);
            // FindIndex gives -1 when no slot is unlocking, and only the first unlocking slot is
            // considered.
            bool hasUnlockingChest = unlockingChestIndex >= 0;

            if (hasUnlockingChest && ZNewGlob<ZChestManager>.instance.GetUnlockingLeftTime(unlockingChestIndex) > TimeSpan.Zero)
            {
                var unlockingLeftTime = ZNewGlob<ZChestManager>.instance.GetUnlockingLeftTime(unlockingChestIndex);
                // Если нет запланированного нотификейшна, то запланируем
                if (!HasUnlockingNotification())
                {
                    ScheduleUnlockingNotification(unlockingLeftTime);
                }
                else
                {
                    // Если есть, то перепишем с новым временем(мы могли перезапусить игру)
                    var notification = scheduler.GetScheduledNotificaion(unlockingNotificationId);

                    notification.fireTime = ZNewGlob<ZTimeManager>.instance.nowUtc + unlockingLeftTime;
                    scheduler.TryScheduleNotification(notification);
                }
            }
            else if (HasUnlockingNotification())
            {
                // Reached when no slot is unlocking or its time has run out, so a leftover
                // notification is removed.
                CancelUnlockingNotification();
            }
        }

        private void OnCleanup()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingStarted>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingTimeReduced>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingCompleted>(this);
        }

        private void ScheduleUnlockingNotification(TimeSpan duration)
        {
            // A fresh id is saved to prefs before the notification is built, so the stored id
            // tracks the latest notification.
            unlockingNotificationId = ZLocalNotificationIdUtility.NewId();

            var localNotification = new ZLocalNotification
            {
                id = unlockingNotificationId,
                title = ZLocalization.String("notification_title_chest_unlocking"),
                message = ZLocalization.String("notification_text_chest_unlocking"),
                hasLight = true,
                hasSound = true,
                hasVibration = false,
                fireTime = ZNewGlob<ZTimeManager>.instance.nowUtc + duration
            };

            scheduler.TryScheduleNotification(localNotification);
        }

        private bool HasUnlockingNotification()
        {
            // Requiring a positive id rules out the -1 default; a stored id is also checked
            // against the scheduler.
            return unlockingNotificationId > 0 &&
                   scheduler.HasScheduledNotification(unlockingNotificationId);
        }

        private void CancelUnlockingNotification()
        {
            scheduler.TryCancelNotificaiton(unlockingNotificationId);
            // Deleting the key makes the id getter return -1 again.
            ZPlayerPrefs.DeleteKey(_unlockingNotificationIdKey);
        }
    }
}
