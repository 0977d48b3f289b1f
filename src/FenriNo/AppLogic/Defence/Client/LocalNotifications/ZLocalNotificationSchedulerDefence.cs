/*
 * Keeps device local notifications in step with the defence feature. Attack notifications come
 * from ZProfileEventDefenceDungeonAttackScheduled messages waiting in the defence manager's
 * eventHolder, and their ids are stored as a JSON list in player prefs. A single
 * unsealing-complete notification is kept, its id stored as an int in player prefs, and it is
 * rescheduled as unsealing events arrive on the "appLogic" bus. DoSetup hooks the manager's setup
 * and cleanup events and runs setup at once if the manager is already set up, so either may start
 * first. Because ids live in player prefs, a later session can cancel notifications scheduled by
 * an earlier one.
 */
namespace FenriNo.AppLogic.Defence.Client.LocalNotifications
{
    using System;
    using System.Collections.Generic;
    using FenriNo.AppLogic.Defence.Common.Profile;
    using FenriNo.AppLogic.Defence.Common.Settings;
    using FenriNo.AppLogic.LocalNotifications.Client;
    using FenriNo.Common.Messaging;
    using FenriNo.Skeleton.Events;
    using JalriNor.Global;
    using JalriNor.LocalNotifications;
    using JalriNor.Localization;
    using JalriNor.Skeleton;

    public class ZLocalNotificationSchedulerDefence : ZLocalNotificationSchedulerComponent, ZIEventHandler<ZProfileEventDefenceUnsealingStarted>,
        ZIEventHandler<ZProfileEventDefenceUnsealingCancelled>, ZIEventHandler<ZProfileEventDefenceUnsealingTimeReduced>,
        ZIEventHandler<ZProfileEventDefenceUnsealingCompleted>
    {
        /// <summary>
        /// Player-prefs key holding the ids of all scheduled attack notifications as a JSON array.
        /// </summary>
        private const string _tryAttackDungeonNotificationIdsKey = "defence_try_attack_dungeon_notification_ids";

        #region Core
        /// <summary>
        /// Cancels every previously stored attack notification before rebuilding, so running setup
        /// again does not leave duplicates behind.
        /// </summary>
        private void SetupCore()
        {
            if (HasCoreNotifications())
            {
                ClearCoreNotifications();
            }

            var notificationIds = new List<int>();

            foreach (ZProfileEventDefenceDungeonAttackScheduled message in ZNewGlob<ZDefenceManager>.instance.eventHolder.Get<ZProfileEventDefenceDungeonAttackScheduled>())
            {
                foreach (DateTime attackTime in message.attackTimes)
                {
                    // Duration is measured from the message's own currentTime, and the
                    // notification fires at nowUtc plus that duration. Example: currentTime 10:00
                    // and attack 10:30 give 30 minutes, so it fires 30 minutes from now. Attack
                    // times at or before currentTime are skipped.
                    var duration = attackTime - message.currentTime;
                    if (duration > TimeSpan.Zero)
                    {
                        var notificationId = ScheduleCoreNotification(duration);
                        notificationIds.Add(notificationId);
                    }
                }

                // The message is consumed so a later SetupCore does not schedule its attacks
                // again.
                ZNewGlob<ZDefenceManager>.instance.eventHolder.Remove(message);
            }

            // The key is written even when no attack was in the future (as "[]"), so
            // HasCoreNotifications is true on the next setup and ClearCoreNotifications just
            // deletes it.
            var notificationIdsData = Newtonsoft.Json.JsonConvert.SerializeObject(notificationIds);
            JalriNor.Global.ZPlayerPrefs.SetString(_tryAttackDungeonNotificationIdsKey, notificationIdsData);
        }

        private void CleanupCore()
        {
        }

        private bool HasCoreNotifications()
        {
            return JalriNor.Global.ZPlayerPrefs.HasKey(_tryAttackDungeonNotificationIdsKey);
        }

        /// <summary>
        /// Returns an empty list when the key is absent.
        /// </summary>
        private IEnumerable<int> GetCoreNotificationIds()
        {
            var notificationIds = new List<int>();

            if (JalriNor.Global.ZPlayerPrefs.HasKey(_tryAttackDungeonNotificationIdsKey))
            {
                notificationIds = Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(JalriNor.Global.ZPlayerPrefs.GetString(_tryAttackDungeonNotificationIdsKey));
            }

            return notificationIds;
        }

        /// <summary>
        /// Cancels only the ids the scheduler still reports as scheduled. The stored list is
        /// deleted in every case.
        /// </summary>
        private void ClearCoreNotifications()
        {
            foreach (var notificationId in GetCoreNotificationIds())
            {
                if (scheduler.HasScheduledNotification(notificationId))
                {
                    scheduler.TryCancelNotificaiton(notificationId);
                }
            }

            JalriNor.Global.ZPlayerPrefs.DeleteKey(_tryAttackDungeonNotificationIdsKey);
        }

        /// <summary>
        /// Returns the new id so SetupCore can persist it. The notification uses light and sound
        /// but no vibration.
        /// </summary>
        private int ScheduleCoreNotification(TimeSpan duration)
        {
            var notificationId = ZLocalNotificationIdUtility.NewId();
            var title = ZLocalization.String("notification_title_try_attack_dungeon");
            var message = ZLocalization.String("notification_text_try_attack_dungeon");
            var data = new ZLocalNotification
            {
                id = notificationId,
                title = title,
                message = message,
                hasLight = true,
                hasSound = true,
                hasVibration = false,
                fireTime = ZNewGlob<ZTimeManager>.instance.nowUtc + duration
            };

            scheduler.TryScheduleNotification(data);

            return notificationId;
        }
        #endregion

        protected override void DoSetup()
        {
            ZNewGlob<ZDefenceManager>.instance.setup += OnSetupDefence;
            ZNewGlob<ZDefenceManager>.instance.cleanup += OnCleanupDefence;

            if (ZNewGlob<ZDefenceManager>.instance.isSetuped)
            {
                OnSetupDefence();
            }
        }

        /// <summary>
        /// Mirrors DoSetup. It runs the defence cleanup only when the manager is set up, which
        /// matches when OnSetupDefence would have run.
        /// </summary>
        protected override void DoCleanup()
        {
            ZNewGlob<ZDefenceManager>.instance.setup -= OnSetupDefence;
            ZNewGlob<ZDefenceManager>.instance.cleanup -= OnCleanupDefence;

            if (ZNewGlob<ZDefenceManager>.instance.isSetuped)
            {
                OnCleanupDefence();
            }
        }

        /// <summary>
        /// Unsealing is set up before the attack notifications are rebuilt.
        /// </summary>
        private void OnSetupDefence()
        {
            SetupUnsealing();
            SetupCore();
        }

        private void OnCleanupDefence()
        {
            CleanupUnsealing();
            CleanupCore();
        }

        #region Unsealing
        /// <summary>
        /// When this key is missing, unsealingNotificationId reads -1.
        /// </summary>
        private const string _unsealingNotificationIdKey = "defence_unsealing_notification_id";

        /// <summary>
        /// Backed directly by player prefs rather than a field, so the id survives restarts.
        /// </summary>
        public int unsealingNotificationId
        {
            get => JalriNor.Global.ZPlayerPrefs.GetInt(_unsealingNotificationIdKey, -1);
            private set => JalriNor.Global.ZPlayerPrefs.SetInt(_unsealingNotificationIdKey, value);
        }

        /// <summary>
        /// Replaces any existing notification with one that fires after the full unsealing duration
        /// for the map's rarity.
        /// </summary>
        public void Handle(ZProfileEventDefenceUnsealingStarted message)
        {
            if (HasUnsealingNotification())
            {
                CancelUnsealingNotification();
            }

            var raritySettings = ZNewGlob<ZDefenceManager>.instance.GetRaritySettings(message.map.rarity);
            ScheduleUnsealingNotification(raritySettings.unsealingDuration);
        }

        public void Handle(ZProfileEventDefenceUnsealingCancelled message)
        {
            if (HasUnsealingNotification())
            {
                CancelUnsealingNotification();
            }
        }

        /// <summary>
        /// Cancels first, then reschedules with the remaining time. If leftTime is zero or
        /// negative, no new notification is scheduled.
        /// </summary>
        public void Handle(ZProfileEventDefenceUnsealingTimeReduced message)
        {
            if (HasUnsealingNotification())
            {
                CancelUnsealingNotification();
            }

            if (message.leftTime > TimeSpan.Zero)
            {
                ScheduleUnsealingNotification(message.leftTime);
            }
        }

        public void Handle(ZProfileEventDefenceUnsealingCompleted message)
        {
            if (HasUnsealingNotification())
            {
                CancelUnsealingNotification();
            }
        }

        /// <summary>
        /// After registering the four handlers, reconciles with the manager's current state. If
        /// unsealing is running with time left, the notification is rebuilt from leftTime;
        /// otherwise any stored one is cancelled.
        /// </summary>
        private void SetupUnsealing()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCancelled>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingTimeReduced>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);

            if (ZNewGlob<ZDefenceManager>.instance.profileData.unsealing.isExecuting && ZNewGlob<ZDefenceManager>.instance.leftTime > TimeSpan.Zero)
            {
                if (HasUnsealingNotification())
                {
                    CancelUnsealingNotification();
                }

                ScheduleUnsealingNotification(ZNewGlob<ZDefenceManager>.instance.leftTime);
            }
            else
            {
                if (HasUnsealingNotification())
                {
                    CancelUnsealingNotification();
                }
            }
        }

        /// <summary>
        /// Only the handlers are unregistered. A scheduled notification and its stored id stay, so
        /// the next SetupUnsealing can reconcile them.
        /// </summary>
        private void CleanupUnsealing()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCancelled>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingTimeReduced>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
        }

        /// <summary>
        /// The new id is written to player prefs before the notification is built, and the
        /// notification reads its id back from there.
        /// </summary>
        private void ScheduleUnsealingNotification(TimeSpan duration)
        {
            unsealingNotificationId = ZLocalNotificationIdUtility.NewId();
            var title = ZLocalization.String("notification_title_unsealing_complete");
            var message = ZLocalization.String("notification_text_unsealing_complete");
            var data = new ZLocalNotification
            {
                id = unsealingNotificationId,
                title = title,
                message = message,
                hasLight = true,
                hasSound = true,
                hasVibration = false,
                fireTime = ZNewGlob<ZTimeManager>.instance.nowUtc + duration
            };

            scheduler.TryScheduleNotification(data);
        }

        /// <summary>
        /// The id must be positive, so the -1 default for a missing key counts as no notification.
        /// The scheduler must also still report it as scheduled.
        /// </summary>
        private bool HasUnsealingNotification()
        {
            return unsealingNotificationId > 0 && scheduler.HasScheduledNotification(unsealingNotificationId);
        }

        /// <summary>
        /// Deleting the key makes unsealingNotificationId read -1 again.
        /// </summary>
        private void CancelUnsealingNotification()
        {
            scheduler.TryCancelNotificaiton(unsealingNotificationId);
            JalriNor.Global.ZPlayerPrefs.DeleteKey(_unsealingNotificationIdKey);
        }
        #endregion
    }
}
