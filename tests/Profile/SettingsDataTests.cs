using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Settings.Common;
using Xunit;

namespace FenriNo.Tests.Profile
{
    [Collection("EngineLoop")]
    public class SettingsDataTests
    {
        /// <summary>
        /// Every envelope the shipped data lists is read through the settings manager into the
        /// settings class whose key method names that key.
        /// </summary>
        [Fact]
        public void EveryShippedSettingsKeyLoadsIntoItsSettingsClass()
        {
            using (var bed = new ProfileTestBed())
            {
                var keys = bed.repository.GetKeys().ToList();
                Assert.True(bed.repository.GetVersion() > 0);
                Assert.NotEmpty(keys);

                var typesByKey = new Dictionary<string, Type>();
                foreach (var type in ZSettingsKey.GetSettingsTypes())
                {
                    string key;
                    try { key = ZSettingsKey.For(type); }
                    catch (Exception) { continue; } // keys that need arguments (rooms, offer types)
                    typesByKey[key] = type;
                }

                foreach (var key in keys)
                {
                    var envelope = bed.repository.Get(key);
                    Assert.NotNull(envelope);
                    Assert.Equal(key, envelope.key);
                    // A key made from arguments (a room, a dungeon) has no argument-free key method.
                    if (typesByKey.ContainsKey(key))
                    {
                        Assert.IsType(typesByKey[key], envelope.value);
                    }
                    else
                    {
                        Assert.NotNull(envelope.value);
                    }
                }
            }
        }
    }
}
