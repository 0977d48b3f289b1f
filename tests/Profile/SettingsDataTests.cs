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
        /// A caller's way from the settings sheets: a chest, a room, an unseal and an offer section
        /// through their convertors give envelopes that, stored as the settings sync stores them,
        /// the game reads; a section that no convertor takes answers false.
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
                // An offer's epic defence map is the defence map reward of rarity 3.
                ZSettingsEnvelope offers;
                Assert.True(new FenriNo.AppLogic.Offer.Common.Settings.Ext.ZOfferSettingsConvertor().TryConvert(
                    "{\"name\": \"one_time_offers_description\", \"items\": [{\"id_offer\": \"o1\", \"price_type\": \"in_app\", \"reward_params\": [{\"reward_param_1\": \"defence_map\", \"reward_param_2\": \"epic\", \"reward_param_3\": 1}]}]}", out offers));
                Assert.False(new ZChestSettingsConvertor().TryConvert("{\"name\": \"weather\", \"items\": []}", out none));
                Assert.False(new ZGameplayRoomSettingsConvertor().TryConvert("{\"name\": \"weather\", \"items\": []}", out none));

                bed.repository.Set(2, new[] { chests, room, unseal, offers }, null);

                var table = ZSettingsManager.instance.GetSettings<ZChestsTableSettings>();
                Assert.Equal(new[] { "wooden" }, table.chests.Keys);
                Assert.Equal(new[] { "gold_small", "keys" }, table.chests["wooden"].slots);
                var read = ZSettingsManager.instance.GetSettings<ZRoomSettings>(ZSettingsKey.For<ZRoomSettings>(7));
                Assert.Equal(new ZVector3(2, 1, 0), read.startPositions.Single());
                Assert.IsType<ZMonsterSlimeSettings>(read.objects.Single());
                var offer = ZSettingsManager.instance.GetSettings<FenriNo.AppLogic.Offer.Common.Settings.ZOfferSettingsHolder>(FenriNo.AppLogic.Offer.Common.Settings.ZSettingsKey.GetKeyForOfferSettings(new object[] { FenriNo.AppLogic.Offer.Common.Settings.ZOfferType.OneTime }));
                Assert.Equal(3, ((FenriNo.AppLogic.Defence.Common.Reward.ZRewardDefenceMapSettings)offer.items.Single().rewards.Single()).rarity);
                Assert.Equal(0.5f, ZSettingsManager.instance.GetSettings<FenriNo.AppLogic.Defence.Common.Settings.ZDefenceMapUnsealTableSettings>().unsealSettingsItems.Single().roomsRanges.Single().weight);
            }
        }
    }
}
