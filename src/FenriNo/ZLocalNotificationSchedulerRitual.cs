/*
 * Keeps one local "ritual complete" notification in step with the ritual's melting state. Its id
 * is stored in player prefs, so it outlives the session, and -1 means none. DoSetup ties bus
 * registration to the ritual manager's setup and cleanup callbacks, and OnSetup also reconciles on
 * startup: it schedules a fresh notification for the remaining melting time or cancels a stale
 * one. A melting start replaces any pending notification, and a cancel, interrupt or completion
 * removes it. HasRitualCompleteNotification checks both the stored id and the scheduler, so a
 * notification that already fired or was dropped is treated as absent.
 */
using System;

using JalriNor.Global;
using JalriNor.Skeleton;
using JalriNor.Localization;
using JalriNor.LocalNotifications;

using FenriNo;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.LocalNotifications.Client;

namespace FenriNo {
    namespace AppLogic {
        namespace Ritual {
            namespace Client {
                namespace LocalNotifications {
                    public class ZLocalNotificationSchedulerRitual : ZLocalNotificationSchedulerComponent, 
                            ZIEventHandler<ZProfileEventRitualMeltingStarted>,
                            ZIEventHandler<ZProfileEventRitualStateChanged>,
                            ZIEventHandler<ZProfileEventRitualCompleted> {
                        private const string _ritualCompleteNotificationIdKey = "ritual_complete_notification_id";

                        /// <summary>
                        /// Read straight from player prefs on each access; -1 is returned when the
                        /// key is missing, for example after CancelRitualCompleteNotification
                        /// deletes it.
                        /// </summary>
                        public int ritualCompleteNotificationId {
                            get {
                                return ZPlayerPrefs.GetInt(_ritualCompleteNotificationIdKey, -1);
                            }
                            private set {
                                ZPlayerPrefs.SetInt(_ritualCompleteNotificationIdKey, value);
                            }
                        }

                        /// <summary>
                        /// If the manager is already set up, its setup callback has already fired,
                        /// so OnSetup is called directly to register the handlers and reconcile.
                        /// </summary>
                        protected override void DoSetup() {
                            ZNewGlob<ZRitualManager>.instance.setup += OnSetup;
                            ZNewGlob<ZRitualManager>.instance.cleanup += OnCleanup;

                            if (ZNewGlob<ZRitualManager>.instance.isSetuped) {
                                OnSetup();
                            }
                        }

                        /// <summary>
                        /// OnCleanup is run only while the manager is still set up; otherwise its
                        /// own cleanup callback has already unregistered the handlers.
                        /// </summary>
                        protected override void DoCleanup() {
                            ZNewGlob<ZRitualManager>.instance.setup -= OnSetup;
                            ZNewGlob<ZRitualManager>.instance.cleanup -= OnCleanup;

                            if (ZNewGlob<ZRitualManager>.instance.isSetuped) {
                                OnCleanup();
                            }
                        }

                        public void Handle(ZProfileEventRitualMeltingStarted message) {
                            // Cancels the old notification but keeps the key, because
                            // ScheduleRitualCompleteNotification writes a new id over it at once.
                            if (HasRitualCompleteNotification()) {
                                scheduler.TryCancelNotificaiton(ritualCompleteNotificationId);
                            }

                            ScheduleRitualCompleteNotification(message.duration);
                        }

                        public void Handle(ZProfileEventRitualStateChanged message) {
                            // Only Cancelled and Interrupted clear the notification. Other states,
                            // including ReadyToContinue, leave a pending notification in place.
                            if (message.newState == ZProfileDataRitual.State.Cancelled ||
                                    message.newState == ZProfileDataRitual.State.Interrupted) {
                                if (HasRitualCompleteNotification()) {
                                    CancelRitualCompleteNotification();
                                }
                            }
                        }

                        public void Handle(ZProfileEventRitualCompleted message) {
                            if (HasRitualCompleteNotification()) {
                                CancelRitualCompleteNotification();
                            }
                        }

                        private void OnSetup() {
                            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRitualMeltingStarted>(this);
                            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRitualStateChanged>(this);
                            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRitualCompleted>(this);

                            // Reconciles after setup or restart. While melting with time left, any
                            // existing notification is replaced by one timed to the remaining
                            // time. In every other case a leftover one is cancelled. Example: 300
                            // s remaining schedules a notification 300 s after the current UTC
                            // time.
                            if (ZNewGlob<ZRitualManager>.instance.state == ZProfileDataRitual.State.Melting && 
                                    ZNewGlob<ZRitualManager>.instance.timeToComplete > TimeSpan.Zero) {
                                if (HasRitualCompleteNotification()) {
                                    CancelRitualCompleteNotification();
                                }

                                ScheduleRitualCompleteNotification(ZNewGlob<ZRitualManager>.instance.timeToComplete);
                            } else {
                                if (HasRitualCompleteNotification()) {
                                    CancelRitualCompleteNotification();
                                }
                            }
                        }

                        private void OnCleanup() {
                            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRitualMeltingStarted>(this);
                            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRitualStateChanged>(this);
                            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRitualCompleted>(this);
                        }

                        /// <summary>
                        /// A new id is made and stored before scheduling, so the stored id is the
                        /// one that HasRitualCompleteNotification and the cancel paths use later.
                        /// </summary>
                        private void ScheduleRitualCompleteNotification(TimeSpan duration) {
                            ritualCompleteNotificationId = ZLocalNotificationIdUtility.NewId();

                            string title = ZLocalization.String("notification_title_ritual_complete");
                            string message = ZLocalization.String("notification_text_ritual_complete");
                            scheduler.TryScheduleNotification(
                                new ZLocalNotification() { id = ritualCompleteNotificationId,
                                                        title = title,
                                                        message = message,
                                                        hasLight = true,
                                                        hasSound = true,
                                                        hasVibration = false,
                                                        fireTime = ZNewGlob<ZTimeManager>.instance.nowUtc + duration });
                        }

                        private bool HasRitualCompleteNotification() {
                            // An id of 0 or less, including the -1 default, counts as no
                            // notification without asking the scheduler.
                            return ritualCompleteNotificationId > 0 && scheduler.HasScheduledNotification(ritualCompleteNotificationId);
                        }

                        private void CancelRitualCompleteNotification() {
                            scheduler.TryCancelNotificaiton(ritualCompleteNotificationId);
                            // Deleting the key returns the stored id to -1, so later checks return
                            // false without asking the scheduler.
                            ZPlayerPrefs.DeleteKey(_ritualCompleteNotificationIdKey);
                        }
                    }
                }
            }
        }
    }
}
