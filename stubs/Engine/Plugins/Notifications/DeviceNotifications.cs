// Stand-in for the device's local notification service (the platform plug-in that asks the phone to show a
// notification at a time). Nothing reaches a device: the service keeps what is scheduled, by id, for the game to
// read back and for a test to look at; scheduling an id again replaces it, and cancelling removes it. Clear()
// empties it.
using System;
using System.Collections.Generic;

namespace Notifications
{
	public class DeviceNotification
	{
		public int id;
		public string title;
		public string body;
		public DateTime fireTimeUtc;
		public bool light;
		public bool sound;
		public bool vibration;
	}

	public static class DeviceNotifications
	{
		private static readonly SortedDictionary<int, DeviceNotification> _scheduled = new SortedDictionary<int, DeviceNotification>();

		/// <summary>
		/// How many times the shown notifications were cleared from the device's list.
		/// </summary>
		public static int displayedClears { get; private set; }

		public static IEnumerable<DeviceNotification> scheduled
		{
			get { return _scheduled.Values; }
		}

		public static void Schedule(DeviceNotification notification)
		{
			_scheduled[notification.id] = notification;
		}

		public static bool Cancel(int id)
		{
			return _scheduled.Remove(id);
		}

		public static void CancelAll()
		{
			_scheduled.Clear();
		}

		public static void ClearDisplayed()
		{
			displayedClears++;
		}

		public static void Clear()
		{
			_scheduled.Clear();
			displayedClears = 0;
		}
	}
}
