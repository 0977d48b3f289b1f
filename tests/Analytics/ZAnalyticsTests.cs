using System;
using System.IO;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using FenriNo.AppLogic.Chest.Common.Profile;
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
        /// service's log file.
        /// </summary>
        [Fact]
        public void ChestPutToSlotReachesTheServicesAsChestReceivedWithItsType()
        {
            Assert.NotNull(ZNewGlob<ZAnalyticsManager>.instance);
            EngineLoop.Step();

            ZEventBus.GetBus("appLogic").Publish(new ZProfileEventChestPutToSlot { slotIndex = 1, chestType = "gold" });
            EngineLoop.Run(2);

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
