using System;
using System.Collections.Generic;
using System.Linq;
using ZChestsTableSettings = FenriNo.AppLogic.Chest.Common.Settings.ZChestsTableSettings;
using FenriNo.AppLogic.Chest.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Gameplay.Common.Settings.Ext;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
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

        /// <summary>
        /// A caller's way from the settings sheets: a chest, a room and an unseal section through
        /// their convertors give envelopes that, stored as the settings sync stores them, the
        /// game reads; a section that no convertor takes answers false.
        /// </summary>
        [Fact]
        public void SheetSectionsThroughTheirConvertorsGiveTheEnvelopesTheGameReads()
        {
            using (var bed = new ProfileTestBed())
            {
                ZSettingsEnvelope chests, room, none;
                Assert.True(new ZChestSettingsConvertor().TryConvert(
                    "{\"name\": \"chests\", \"items\": [{\"chest\": \"wooden\", \"slots\": [\"gold_small\", \"keys\"]}]}", out chests));
                Assert.True(new ZGameplayRoomSettingsConvertor().TryConvert(
                    "{\"id\": \"room_7\", \"cells\": [{\"type\": 4, \"positionInRoom\": {\"x\": 2, \"y\": 1}}], \"objects\": [{\"type\": 12, \"positionInRoom\": {\"x\": 2, \"y\": 2}}]}", out room));
                // An unseal room range may weigh a fraction.
                ZSettingsEnvelope unseal;
                Assert.True(new FenriNo.AppLogic.Defence.Common.Settings.Ext.ZDefenceSettingsConvertor().TryConvert(
                    "{\"name\": \"defence_map_unseal\", \"items\": [{\"rarity\": 1, \"pve_location\": \"garden\", \"ranges\": [{\"min\": 1, \"max\": 2, \"skin\": 0, \"weight\": 0.5}]}]}", out unseal));
                Assert.False(new ZChestSettingsConvertor().TryConvert("{\"name\": \"weather\", \"items\": []}", out none));
                Assert.False(new ZGameplayRoomSettingsConvertor().TryConvert("{\"name\": \"weather\", \"items\": []}", out none));

                bed.repository.Set(2, new[] { chests, room, unseal }, null);

                var table = ZSettingsManager.instance.GetSettings<ZChestsTableSettings>();
                Assert.Equal(new[] { "wooden" }, table.chests.Keys);
                Assert.Equal(new[] { "gold_small", "keys" }, table.chests["wooden"].slots);
                var read = ZSettingsManager.instance.GetSettings<ZRoomSettings>(ZSettingsKey.For<ZRoomSettings>(7));
                Assert.Equal(new ZVector3(2, 1, 0), read.startPositions.Single());
                Assert.IsType<ZMonsterSlimeSettings>(read.objects.Single());
                Assert.Equal(0.5f, ZSettingsManager.instance.GetSettings<FenriNo.AppLogic.Defence.Common.Settings.ZDefenceMapUnsealTableSettings>().unsealSettingsItems.Single().roomsRanges.Single().weight);
            }
        }
    }
}
