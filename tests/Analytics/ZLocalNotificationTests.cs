using System;
using System.Linq;
using FenriNo.AppLogic.LocalNotifications.Client;
using JalriNor.LocalNotifications;
using Notifications;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Analytics
{
    [Collection("EngineLoop")]
    public class ZLocalNotificationTests : IDisposable
    {
        public ZLocalNotificationTests()
        {
            EngineLoop.Reset();
            EngineLoop.paced = false;
            DeviceNotifications.Clear();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            DeviceNotifications.Clear();
        }

        private static ZLocalNotification InMinutes(int id, int minutes)
        {
            return new ZLocalNotification { id = id, title = "t" + id, message = "m" + id, fireTime = DateTime.UtcNow.AddMinutes(minutes) };
        }

        /// <summary>
        /// The game's scheduler clears what an earlier run left, then hands notifications to the
        /// device service; at its limit of three a sooner one replaces a later one, and a later
        /// one is dropped.
        /// </summary>
        [Fact]
        public void SchedulerKeepsThreeAndASoonerOneReplacesALaterOne()
        {
            DeviceNotifications.Schedule(new DeviceNotification { id = 7, fireTimeUtc = DateTime.UtcNow.AddHours(1) });
            var scheduler = new GameObject("notifications").AddComponent<ZLocalNotificationSchedulerCustom>();
            EngineLoop.Step();
            Assert.Empty(DeviceNotifications.scheduled);

            scheduler.TryScheduleNotification(InMinutes(101, 10));
            scheduler.TryScheduleNotification(InMinutes(102, 20));
            scheduler.TryScheduleNotification(InMinutes(103, 30));
            scheduler.TryScheduleNotification(InMinutes(104, 15));
            scheduler.TryScheduleNotification(InMinutes(105, 60));

            Assert.Equal(new[] { 101, 103, 104 }, DeviceNotifications.scheduled.Select(x => x.id));
            Assert.Equal("m104", scheduler.GetScheduledNotificaion(104).message);
        }
    }
}
