/*
 * Picks a random local-notification id between _minId and _maxId that no notification currently
 * scheduled on the platform already uses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JalriNor.LocalNotifications;
using JalriNor.Model;

namespace FenriNo.AppLogic.LocalNotifications.Client
{
	public static class ZLocalNotificationIdUtility
	{
		private const int _minId = 100;
		private const int _maxId = 200;

		#region API Methods

		public static int NewId()
		{
			int newNotificationId = ZRandomUtility.Range(_minId, _maxId);
			IEnumerable<int> notificationIds = ZLocalNotificationPlatform.current.EnScheduledNotificationIds();
			
			// On a collision the id is redrawn, and Any scans the scheduled ids again on each
			// check.
			while (notificationIds.Any(x => x == newNotificationId)) {
				newNotificationId = ZRandomUtility.Range(_minId, _maxId);
			}

			return newNotificationId;
		}

		#endregion
	}
}
