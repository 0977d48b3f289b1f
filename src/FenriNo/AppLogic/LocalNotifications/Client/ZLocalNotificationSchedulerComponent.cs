/*
 * Base for one piece of notification logic under the custom scheduler. The scheduler calls Setup
 * when a profile is available and Cleanup on logout, and subclasses put their work in DoSetup and
 * DoCleanup.
 */
using UnityEngine;
using FenriNo.Common.Managers;
using FenriNo.Profile;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.LocalNotifications.Client
{
	public class ZLocalNotificationSchedulerComponent : MonoBehaviour
	{
		public bool isSetuped {
			get;
			private set;
		}
		public ZLocalNotificationSchedulerCustom scheduler {
			get;
			private set;
		}

		#region API Methods

		public void Setup(ZLocalNotificationSchedulerCustom scheduler)
		{
			// The scheduler is assigned before DoSetup so overrides can already use it.
			this.scheduler = scheduler;
			DoSetup();
			isSetuped = true;
		}

		public void Cleanup()
		{
			DoCleanup();
			// Cleanup leaves the scheduler reference in place.
			isSetuped = false;
		}

		#endregion

		#region SubClass Methods

		protected virtual void DoSetup()
		{}

		protected virtual void DoCleanup()
		{}

		#endregion
	}
}
