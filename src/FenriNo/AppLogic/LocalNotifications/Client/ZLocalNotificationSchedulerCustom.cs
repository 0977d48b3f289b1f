/*
 * Notification scheduler that drives its child components and caps how many notifications are
 * pending. On begin it cancels every displayed and scheduled notification and collects the
 * components beneath it. It then sets those components up on "profile_set" and cleans them up on
 * "logout". If the profile is already initialized, it sets them up at once.
 * TryScheduleNotification enforces the cap by replacing a later-firing notification instead of
 * adding one.
 */
using UnityEngine;
using FenriNo.Common.Managers;
using FenriNo.Profile;
using JalriNor.Global;
using JalriNor.LocalNotifications;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.LocalNotifications.Client
{
	public class ZLocalNotificationSchedulerCustom : ZLocalNotificationScheduler
	{
		#region Inspector Attributes

		[SerializeField]
		private int _maxConcurrentNotifications = 3;

		#endregion
        
		/// <summary>
		/// The components are collected once in DoBegin, so children added later are not included.
		/// </summary>
		private ZLocalNotificationSchedulerComponent[] _components;

        protected override void DoBegin()
        {
	        ZLocalNotificationPlatform.current.CancelAllDisplayedNotifications();
	        ZLocalNotificationPlatform.current.CancelAllNotifications();

	        // _components is filled before the subscriptions, so the handlers never iterate a null
	        // array.
	        _components = GetComponentsInChildren<ZLocalNotificationSchedulerComponent>();
	        
	        ZObjectExtEvent.SubscribeEvent(this, "profile_set", OnProfileInited);
	        ZObjectExtEvent.SubscribeEvent(this, "logout", OnProfileLogout);
	        
	        // "profile_set" may have fired before this began; this call covers that case.
	        if (ZNewGlob<ZProfileManager>.instance.isInited) {
		        OnProfileInited(null);
	        }
        }

        protected override void DoEnd()
        {
	        ZObjectExtEvent.TryUnsubscribeEvent(this, "profile_set", OnProfileInited);
	        ZObjectExtEvent.TryUnsubscribeEvent(this, "logout", OnProfileLogout);
        }

        /// <summary>
        /// Below the cap, the notification is scheduled directly. At the cap, the first scheduled
        /// notification (in enumeration order) that fires later than the new one is replaced. If
        /// none fires later, the new one is dropped. For example, with a cap of 3 and fire times
        /// 10, 20 and 30 min, a new one at 15 replaces 20, while a new one at 40 changes nothing.
        /// </summary>
        public void TryScheduleNotification(ZLocalNotification newNotification) {
	        if (ZLocalNotificationPlatform.current.GetScheduledNotificationsCount() < _maxConcurrentNotifications) {
		        ZLocalNotificationPlatform.current.TryScheduleNotification(newNotification);
		        return;
	        }
	        
	        // A value of -1 marks that no later-firing notification was found.
	        int id = -1;
	        
	        // The loop stops at the first match, which is not necessarily the latest-firing
	        // notification.
	        foreach (int notificationId in ZLocalNotificationPlatform.current.EnScheduledNotificationIds()) {
		        if (ZLocalNotificationPlatform.current.GetScheduledNotification(notificationId).fireTime > newNotification.fireTime) {
			        id = notificationId;
			        break;
		        }
	        }
	        
	        if (id != -1) {
		        ZLocalNotificationPlatform.current.TryCancelNotification(id);
		        ZLocalNotificationPlatform.current.TryScheduleNotification(newNotification);
	        }
        }

        public bool HasScheduledNotification(int notificationId) {
	        return ZLocalNotificationPlatform.current.HasScheduledNotification(notificationId);
        }

        public void TryCancelNotificaiton(int notificationId) {
	        ZLocalNotificationPlatform.current.TryCancelNotification(notificationId);
        }

        public ZLocalNotification GetScheduledNotificaion(int notificationId) {
	        return ZLocalNotificationPlatform.current.GetScheduledNotification(notificationId);
        }

        #region SubClass Methods

        /// <summary>
        /// This runs on "profile_set" and directly from DoBegin, handing this scheduler to every
        /// collected component.
        /// </summary>
        private void OnProfileInited(ZEventContext eventContext)
        {
	        System.Array.ForEach(_components, (component) => {
		        component.Setup(this);
	        });
        }
        
        private void OnProfileLogout(ZEventContext eventContext)
        {
	        System.Array.ForEach(_components, (component) => {
		        component.Cleanup();
	        });
        }

        #endregion
	}
}
