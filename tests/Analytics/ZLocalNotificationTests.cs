/*
 * Exercises local notification scheduling on the shared engine loop, with a fake device store
 * standing in for the phone's notification service. The constructor and Dispose both reset the
 * loop and clear that store, so nothing scheduled by one test is seen by the next. One test drives
 * the custom scheduler directly and checks what reaches the device. The other plays a level-up
 * through a profile test bed and builds the scheduler objects under one parent. It then checks
 * that two lists in the saved player preferences have equal length.
 */
using System;
using System.Linq;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Defence.Client.LocalNotifications;
using FenriNo.AppLogic.LocalNotifications.Client;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Progress.Server.Profile;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Pvp.Server.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Profile;
using FenriNo.Profile.Commands;
using FenriNo.Tests.Profile;
using JalriNor.Global;
using JalriNor.LocalNotifications;
using JalriNor.Skeleton;
using Newtonsoft.Json;
using Notifications;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Analytics
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which these need because EngineLoop and
    /// DeviceNotifications are static and every test resets them.
    /// </summary>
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

        /// <summary>
        /// Title and message carry the id ("t101", "m101"), so a test can tell notifications apart
        /// by id or by text. The fire time is counted in minutes from now.
        /// </summary>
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
            // Id 7 stands for a notification left by an earlier run; after one loop step the new
            // scheduler must already have cleared it.
            DeviceNotifications.Schedule(new DeviceNotification { id = 7, fireTimeUtc = DateTime.UtcNow.AddHours(1) });
            var scheduler = new GameObject("notifications").AddComponent<ZLocalNotificationSchedulerCustom>();
            EngineLoop.Step();
            Assert.Empty(DeviceNotifications.scheduled);

            // Times are 10, 20, 30, 15 and 60 minutes. The first three fill the limit; 104 at 15
            // minutes pushes out 102, and 105 at 60 minutes is never kept.
            scheduler.TryScheduleNotification(InMinutes(101, 10));
            scheduler.TryScheduleNotification(InMinutes(102, 20));
            scheduler.TryScheduleNotification(InMinutes(103, 30));
            scheduler.TryScheduleNotification(InMinutes(104, 15));
            scheduler.TryScheduleNotification(InMinutes(105, 60));

            // The expected ids are compared in the device store's own order, where 104 comes last.
            Assert.Equal(new[] { 101, 103, 104 }, DeviceNotifications.scheduled.Select(x => x.id));
            // The scheduler still finds the replacing notification by its id, with the message
            // InMinutes gave it.
            Assert.Equal("m104", scheduler.GetScheduledNotificaion(104).message);
        }

        /// <summary>
        /// A level-up in a session reschedules the bot raids, each schedule heard by the defence
        /// manager: the next login's raid reminders are one per raid time still scheduled.
        /// </summary>
        [Fact]
        public void ALevelUpInASessionLeavesTheNextLoginOneRaidReminderPerRaidTime()
        {
            using (var bed = new ProfileTestBed())
            {
                // Every attack's probability is set to 1, so each attack the table offers gets a
                // raid time and the count is the same on every run.
                ZSettingsManager.instance.GetSettings<ZPvpOpponentAttackTableSettings>().attacksSettings.ForEach(x => x.probability = 1);
                // ToString only touches the instance, so the defence manager exists before the
                // level-up and can hear every raid schedule.
                ZNewGlob<ZDefenceManager>.instance.ToString();
                bed.profile.progress.level = 1;
                bed.Join(new ZProfileSystemProgress(), new ZProfileSystemPvp());
                bed.Publish(new ZProfileCmdXpAdd { value = 100, source = "game_result" });

                // The client profile manager gets a clone, so its copy does not share objects with
                // the bed's profile.
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                ZObjectExtEvent.SendEvent(bed, "profile_set");
                var notifications = new GameObject("notifications");
                // While the parent is inactive, Unity does not wake the components added to it.
                // Both schedulers therefore exist, parent and child, before either one starts.
                notifications.SetActive(false);
                notifications.AddComponent<ZLocalNotificationSchedulerCustom>();
                var defence = new GameObject("defence");
                defence.transform.SetParent(notifications.transform);
                defence.AddComponent<ZLocalNotificationSchedulerDefence>();
                notifications.SetActive(true);
                EngineLoop.Run(2);

                // Both player-prefs values are JSON arrays: the stored raid times and the ids of
                // the raid reminders. Their lengths must match one to one.
                Assert.Equal(JsonConvert.DeserializeObject<DateTime[]>(ZPlayerPrefs.GetString("attack_times")).Length,
                    JsonConvert.DeserializeObject<int[]>(ZPlayerPrefs.GetString("defence_try_attack_dungeon_notification_ids")).Length);
            }
        }
    }
}
