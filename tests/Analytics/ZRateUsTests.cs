using System;
using System.IO;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Analytics
{
    [Collection("EngineLoop")]
    public class ZRateUsTests : IDisposable
    {
        private readonly string _oldDataFolder = Environment.GetEnvironmentVariable("FENRINO_DATA");

        public ZRateUsTests()
        {
            Environment.SetEnvironmentVariable("FENRINO_DATA", Path.Combine(Path.GetTempPath(), "fenrino-rateus-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            EngineLoop.paced = false;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("FENRINO_DATA", _oldDataFolder);
        }

        /// <summary>
        /// The prompt may show until the player answers: postponing hides it for the config's days,
        /// and rating opens the store page and hides it for good.
        /// </summary>
        [Fact]
        public void PostponedPromptWaitsAndARatedAppIsNeverAskedAgain()
        {
            ZIRateUsCore rater = ZNewGlob<ZRateUsManager>.instance.rater;
            Assert.True(rater.TryShowRateAlert());

            rater.Postpone();
            Assert.False(rater.TryShowRateAlert());

            rater.Rate();
            Assert.True(rater.isRated);
            Assert.False(rater.TryShowRateAlert());
        }
    }
}
