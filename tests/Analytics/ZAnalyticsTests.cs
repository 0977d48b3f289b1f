using System;
using System.IO;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Settings.Gameplay;
using FenriNo.Common.Messaging;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Analytics
{
    [Collection("EngineLoop")]
    public class ZAnalyticsTests : IDisposable
    {
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "fenrino-analytics-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldDataFolder = Environment.GetEnvironmentVariable("FENRINO_DATA");

        public ZAnalyticsTests()
        {
            Environment.SetEnvironmentVariable("FENRINO_DATA", _dataFolder);
            EngineLoop.Reset();
            EngineLoop.paced = false;
            FBStandIn.Clear();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            FBStandIn.Clear();
            Environment.SetEnvironmentVariable("FENRINO_DATA", _oldDataFolder);
        }

        /// <summary>
        /// A chest put into a slot, as the chest profile system announces it on the appLogic bus,
        /// is turned by the chest tracker into "chest_received" with its chest type, and reaches
        /// both services of the analytics list: the social plug-in's app events and the debug
        /// service's log file. A raid's finish on the gameplay bus is reported by the results
        /// tracker with the stars and the gold of its rewards (seen in the app events).
        /// </summary>
        [Fact]
        public void ChestPutToSlotReachesTheServicesAsChestReceivedWithItsType()
        {
            Assert.NotNull(ZNewGlob<ZAnalyticsManager>.instance);
            EngineLoop.Step();

            ZEventBus.GetBus("appLogic").Publish(new ZProfileEventChestPutToSlot { slotIndex = 1, chestType = "gold" });
            ZEventBus.GetBus("gameplay").Publish(new ZGpEventGameFinished
            {
                gameplayModeSettings = new ZGameplayModeSettings { type = ZGameplayModeType.Raide },
                isSuccessful = true,
                rewards = { new ZRewardGoldSettings { value = 120 }, new ZRewardStarSettings { count = 1 } }
            });
            EngineLoop.Run(2);

            Assert.Equal(1, Assert.Single(FBStandIn.appEvents, x => x.name == "game_finished").parameters["stars_amount"]);
            Assert.Equal(120, Assert.Single(FBStandIn.appEvents, x => x.name == "pvp_gold_won").parameters["gold_amount"]);
            FBStandIn.AppEvent sent = Assert.Single(FBStandIn.appEvents, x => x.name == "chest_received");
            Assert.Equal("gold", sent.parameters["chest_type"]);

            string log = null;
            Assert.True(SpinWait.SpinUntil(() =>
            {
                string file = Directory.GetFiles(_dataFolder, "analytics_log_*.json").SingleOrDefault();
                log = file == null ? null : ReadShared(file);
                return log != null && log.Contains("chest_received");
            }, 5000));
            Assert.Contains("\"chest_type\":\"gold\"", log);
        }

        /// <summary>
        /// The UI manager's did-shows reach the trackers: a popup with the context it was shown with
        /// (the help popup's key), a screen with the one shown before it (the dungeon upgrade screen
        /// from the lobby); a hidden popup its hide event.
        /// </summary>
        [Fact]
        public void ShownPopupsAndScreensReachTheTrackersWithTheirKeyAndContext()
        {
            using (var bed = new FenriNo.Tests.Profile.ProfileTestBed())
            {
                EngineLoop.paced = false;
                FenriNo.Profile.ZProfileManager.instance.Set(bed.profile);
                Assert.NotNull(ZNewGlob<ZAnalyticsManager>.instance);
                ZUiManager ui = ZUiManager.instance;
                ui.ShowScreen("lobby_screen");
                ui.ShowPopup(ZUiPopupKey.helpPopup, "help_raid_text");
                ui.ShowScreen("upgrade_dungeon_screen");
                EngineLoop.Run(3);

                Assert.Equal("help_raid_text", Assert.Single(FBStandIn.appEvents, x => x.name == "help_opened").parameters["key"]);
                Assert.Single(FBStandIn.appEvents, x => x.name == "screen_dungeon_upgrade_opened");

                // A popup's hide reaches the UI tracker too: the loading popup's as loading finished.
                ui.ShowPopup(ZUiPopupKey.loadingPopup);
                EngineLoop.Run(3);
                ui.HidePopup(ZUiPopupKey.loadingPopup);
                EngineLoop.Run(3);
                Assert.Single(FBStandIn.appEvents, x => x.name == "loading_starts");
                Assert.Single(FBStandIn.appEvents, x => x.name == "loading_finished");
            }
        }

        private static string ReadShared(string file)
        {
            try
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
