using System;
using System.Collections.Generic;
using System.Linq;
using Notifications;

namespace JalriNor.LocalNotifications
{
	/// <summary>
	/// The device's local notification service as the game uses it: schedules notifications by id
	/// (scheduling an id again moves it), cancels them and reads back what is pending. current is
	/// the platform the game runs on. Notifications whose time has passed count as shown, not
	/// pending.
	/// </summary>
	public class ZLocalNotificationPlatform
	{
		private static ZLocalNotificationPlatform _current;

		public static ZLocalNotificationPlatform current
		{
			get { return _current ?? (_current = new ZLocalNotificationPlatform()); }
		}

		/// <summary>
		/// Schedules a notification that is still to come; one whose time has passed is not
		/// scheduled. Answers whether it was.
		/// </summary>
		public bool TryScheduleNotification(ZLocalNotification notification)
		{
			if (notification == null || notification.fireTime <= DateTime.UtcNow)
			{
				return false;
			}

			DeviceNotifications.Schedule(new DeviceNotification
			{
				id = notification.id,
				title = notification.title,
				body = notification.message,
				fireTimeUtc = notification.fireTime,
				light = notification.hasLight,
				sound = notification.hasSound,
				vibration = notification.hasVibration
			});
			return true;
		}

		public bool TryCancelNotification(int notificationId)
		{
			return DeviceNotifications.Cancel(notificationId);
		}

		public void CancelAllNotifications()
		{
			DeviceNotifications.CancelAll();
		}

		public void CancelAllDisplayedNotifications()
		{
			DeviceNotifications.ClearDisplayed();
		}

		public IEnumerable<int> EnScheduledNotificationIds()
		{
			return Pending().Select(x => x.id).ToList();
		}

		public int GetScheduledNotificationsCount()
		{
			return Pending().Count();
		}

		public bool HasScheduledNotification(int notificationId)
		{
			return Pending().Any(x => x.id == notificationId);
		}

		/// <summary>
		/// A copy of the pending notification, or null; changing it changes nothing until it is
		/// scheduled again.
		/// </summary>
		public ZLocalNotification GetScheduledNotification(int notificationId)
		{
			DeviceNotification scheduled = Pending().FirstOrDefault(x => x.id == notificationId);
			if (scheduled == null)
			{
				return null;
			}

			return new ZLocalNotification
			{
				id = scheduled.id,
				title = scheduled.title,
				message = scheduled.body,
				hasLight = scheduled.light,
				hasSound = scheduled.sound,
				hasVibration = scheduled.vibration,
				fireTime = scheduled.fireTimeUtc
			};
		}

		private static IEnumerable<DeviceNotification> Pending()
		{
			DateTime now = DateTime.UtcNow;
			return DeviceNotifications.scheduled.Where(x => x.fireTimeUtc > now);
		}
	}
}
