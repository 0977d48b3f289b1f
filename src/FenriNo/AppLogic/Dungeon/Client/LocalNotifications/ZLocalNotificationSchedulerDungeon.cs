/*
 * Keeps at most one pending local notification for "gold mine full" and one for "stone stove
 * ready". Their ids are stored in ZPlayerPrefs, so the class can still find and cancel them after
 * the component is recreated. DoSetup hooks the ZDungeonManager setup and cleanup callbacks. On
 * setup, the component registers its bus handlers and replaces any pending notifications with new
 * ones timed from the remaining mining time. Each devastation message cancels the previous
 * notification of its kind and schedules a new one from the duration the message carries.
 * Cancelling before scheduling is what keeps duplicates from stacking up.
 */
using System;
using FenriNo.AppLogic.LocalNotifications.Client;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.Common.Messaging;
using JalriNor.Global;
using JalriNor.LocalNotifications;
using JalriNor.Localization;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Dungeon.Client.LocalNotifications
{
    public class ZLocalNotificationSchedulerDungeon : ZLocalNotificationSchedulerComponent,
        Skeleton.Events.ZIEventHandler<ZProfileEventGoldGeneratorDevasted>,
        Skeleton.Events.ZIEventHandler<ZProfileEventOrbsGeneratorDevasted>
    {
        private const string _goldMineFullNotificationIdKey = "gold_mine_full_notification_id";
        private const string _stoneStoveReadyNotificationIdKey = "stone_stove_ready_notification_id";
        
        /// <summary>
        /// Reads the stored id on every access and returns -1 when the key is absent. The private
        /// setter writes straight through to ZPlayerPrefs.
        /// </summary>
        public int goldMineFullNotificationId {get {return ZPlayerPrefs.GetInt(_goldMineFullNotificationIdKey, -1);}
                                                private set{ZPlayerPrefs.SetInt(_goldMineFullNotificationIdKey, value);}}
        
        public int stoneStoveReadyNotificationId {get {return ZPlayerPrefs.GetInt(_stoneStoveReadyNotificationIdKey, -1);}
                                                private set{ZPlayerPrefs.SetInt(_stoneStoveReadyNotificationIdKey, value);}}

        protected override void DoSetup()
        {
            ZDungeonManager.instance.setup += OnSetup;
            ZDungeonManager.instance.cleanup += OnCleanup;
            
            // If the manager is already set up, OnSetup is called directly. This way the handlers
            // get registered and the notifications get rescheduled even when subscribing happens
            // after setup.
            if (ZDungeonManager.instance.isSetuped)
            {
                OnSetup();
            }
        }

        protected override void DoCleanup()
        {
            ZDungeonManager.instance.setup -= OnSetup;
            ZDungeonManager.instance.cleanup -= OnCleanup;
            
            // Mirrors DoSetup, so handlers registered by an earlier OnSetup are removed.
            if (ZDungeonManager.instance.isSetuped)
            {
                OnCleanup();
            }
        }
        
        public void Handle(ZProfileEventGoldGeneratorDevasted message)
        {
            // The old notification is cancelled first. The new id then overwrites the stored key,
            // so only the latest notification stays tracked.
            if (HasGoldMineFullNotification())
            {
                CancelGoldMineFullNotification();
            }
            
            // The duration is counted from the current UTC time when the notification is
            // scheduled.
            ScheduleGoldMineFullNotification(message.miningDuration);
        }

        public void Handle(ZProfileEventOrbsGeneratorDevasted message)
        {
            if (HasStoneStoveReadyNotification())
            {
                CancelStoneStoveReadyNotification();
            }
            
            ScheduleStoneStoveReadyNotification(message.duration);
        }
        
        void OnSetup()
        {
            var bus = ZEventBus.GetBus("appLogic");
            
            bus.RegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
            bus.RegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
            
            if (HasGoldMineFullNotification())
            {
                CancelGoldMineFullNotification();
            }
            
            // Only schedules when time remains. A zero or negative value means the mine is already
            // full, so no new notification is made, though the stale one above is still cancelled.
            if (ZDungeonManager.instance.goldMiningLeftTime > TimeSpan.Zero)
            {
                ScheduleGoldMineFullNotification(ZDungeonManager.instance.goldMiningLeftTime);
            }
            
            if (HasStoneStoveReadyNotification())
            {
                CancelStoneStoveReadyNotification();
            }
            
            if (ZDungeonManager.instance.orbMiningLeftTime > TimeSpan.Zero)
            {
                ScheduleStoneStoveReadyNotification(ZDungeonManager.instance.orbMiningLeftTime);
            }
        }
        
        void OnCleanup()
        {
            var bus = ZEventBus.GetBus("appLogic");
            
            bus.UnRegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
            bus.UnRegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
        }
        
        private bool HasGoldMineFullNotification()
        {
            // The id > 0 test skips the scheduler query for the -1 default and for a deleted key.
            return (goldMineFullNotificationId > 0) && scheduler.HasScheduledNotification(goldMineFullNotificationId);
        }

        private void CancelGoldMineFullNotification()
        {
            scheduler.TryCancelNotificaiton(goldMineFullNotificationId);
            // After the key is deleted the getter returns -1, so HasGoldMineFullNotification stays
            // false until the next schedule.
            ZPlayerPrefs.DeleteKey(_goldMineFullNotificationIdKey);
        }

        private void ScheduleGoldMineFullNotification(TimeSpan duration)
        {
            // The new id is stored before the notification is built, and the initializer reads it
            // back through the getter, so the stored id and the scheduled id match.
            goldMineFullNotificationId = ZLocalNotificationIdUtility.NewId();
            var title = ZLocalization.String("notification_title_gold_mine_full");
            var message = ZLocalization.String("notification_text_gold_mine_full");
            // fireTime is an absolute UTC time. For example, 90 seconds of remaining mining gives
            // now plus 90 seconds.
            scheduler.TryScheduleNotification(new ZLocalNotification
            {
                id = goldMineFullNotificationId,
                title = title,
                message = message,
                hasLight = true,
                hasSound = true,
                hasVibration = false,
                fireTime = ZTimeManager.instance.nowUtc + duration
            });
        }
        
        private bool HasStoneStoveReadyNotification()
        {
            return (stoneStoveReadyNotificationId > 0) && scheduler.HasScheduledNotification(stoneStoveReadyNotificationId);
        }

        private void CancelStoneStoveReadyNotification()
        {
            scheduler.TryCancelNotificaiton(stoneStoveReadyNotificationId);
            ZPlayerPrefs.DeleteKey(_stoneStoveReadyNotificationIdKey);
        }

        private void ScheduleStoneStoveReadyNotification(TimeSpan duration)
        {
            // Same pattern as the gold mine: the id is stored first, then the notification fires
            // at now plus the given duration.
            stoneStoveReadyNotificationId = ZLocalNotificationIdUtility.NewId();
            var title = ZLocalization.String("notification_title_stone_stove_ready");
            var message = ZLocalization.String("notification_text_stone_stove_ready");
            scheduler.TryScheduleNotification(new ZLocalNotification
            {
                id = stoneStoveReadyNotificationId,
                title = title,
                message = message,
                hasLight = true,
                hasSound = true,
                hasVibration = false,
                fireTime = ZTimeManager.instance.nowUtc + duration
            });
        }
    }
}
