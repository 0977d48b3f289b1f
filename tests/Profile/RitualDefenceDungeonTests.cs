/*
 * Drives the ritual, defence, dungeon, upgrade and reward profile systems by publishing commands
 * through ProfileTestBed. Each test then asserts on the events the bed recorded and on the profile
 * data the systems changed in place. Steps that wait on time (melting, unsealing, upgrades) are
 * not waited out. Instead the stored start time is moved into the past, and the matching update
 * command is published again. Tests that use orbs call GiveOrbSlots before Join, so the slot
 * layout is already in place when the systems begin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Chest.Server.Profile;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Progress.Server.Profile;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Shield.Server.Profile;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.AppLogic.Defence.Server.Profile;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Dungeon.Server.Profile;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Server.Profile;
using FenriNo.Settings.Dungeon;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Server.Profile;
using GameServer;
using Xunit;

namespace FenriNo.Tests.Profile
{
    /// <summary>
    /// The ritual, defence and dungeon profile systems from a command to events and the changed
    /// profile data, over the shipped settings.
    /// </summary>
    [Collection("EngineLoop")]
    public class RitualDefenceDungeonTests
    {
        /// <summary>
        /// Two totem slots (0 and 1) and six inventory slots, as the ritual system expects.
        /// </summary>
        private static void GiveOrbSlots(ProfileTestBed bed)
        {
            // Eight slots are created. The ids are then split between the totem (0 and 1) and the
            // inventory (2 to 7) by the two lists below.
            bed.profile.ritual.orbsContainer.AddSlots(8);
            bed.profile.ritual.slotIds.AddRange(new[] { 0, 1 });
            bed.profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
        }

        [Fact]
        public void OrbsSetOnTheTotemMeltOverTimeIntoOneOrb()
        {
            using (var bed = new ProfileTestBed())
            {
                GiveOrbSlots(bed);
                bed.Join(new ZProfileSystemRitual());

                // With one totem orb the ritual still waits for another one. The second orb moves
                // it to Filling.
                bed.Publish(new ZProfileCmdOrbSet { slotId = 0, value = 5 });
                Assert.Equal(ZProfileDataRitual.State.WaitingOrb, bed.profile.ritual.state);
                bed.Publish(new ZProfileCmdOrbSet { slotId = 1, value = 7 });
                Assert.Equal(ZProfileDataRitual.State.Filling, bed.profile.ritual.state);

                // The orbs on the totem hold 5 + 7 = 12, and that total sets the melting duration.
                bed.Publish(new ZProfileCmdRitualMeltingStart());
                // A total of 12 falls in the first range of ritual_total: ten minutes.
                var started = Assert.Single(bed.Events<ZProfileEventRitualMeltingStarted>());
                Assert.Equal(TimeSpan.FromMinutes(10), started.duration);
                Assert.Equal(ZProfileDataRitual.State.Melting, bed.profile.ritual.state);
                // The totem slot is locked for as long as the melting runs.
                Assert.True(bed.profile.ritual.orbsContainer.GetSlot(0).locked);

                bed.Publish(new ZProfileCmdRitualMeltingUpdate());
                Assert.Empty(bed.Events<ZProfileEventRitualCompleted>());
                // An update right after the start has barely advanced, so the progress is still
                // between 0 and 0.1.
                Assert.InRange(bed.Events<ZProfileEventRitualMeltingUpdated>().Last().progress, 0f, 0.1f);

                // Shifting the start back 11 minutes puts the ritual past its 10-minute duration,
                // so the next update completes it without a real wait.
                bed.profile.ritual.ritualStartTime -= TimeSpan.FromMinutes(11);
                bed.Publish(new ZProfileCmdRitualMeltingUpdate());

                var completed = Assert.Single(bed.Events<ZProfileEventRitualCompleted>());
                // The melted orb is worth the sum 5 + 7. It lands in slot 0, slot 1 is emptied,
                // and the ritual index steps from 0 to 1.
                Assert.Equal(12, completed.orbValue);
                Assert.Equal(12, bed.profile.ritual.orbsContainer.GetSlot(0).orbValue);
                Assert.Equal(0, bed.profile.ritual.orbsContainer.GetSlot(1).orbValue);
                Assert.False(bed.profile.ritual.orbsContainer.GetSlot(0).locked);
                Assert.Equal(1, bed.profile.ritual.ritualIndex);
                Assert.Equal(ZProfileDataRitual.State.WaitingOrb, bed.profile.ritual.state);
            }
        }

        /// <summary>
        /// With the stolen orb put back, moving the other totem orb off to an empty slot cancels
        /// the ritual to filling; it does not go back to stolen.
        /// </summary>
        [Fact]
        public void AnotherTotemOrbSwappedOffAResumedRitualCancelsItInsteadOfMarkingItStolen()
        {
            using (var bed = new ProfileTestBed())
            {
                GiveOrbSlots(bed);
                bed.Join(new ZProfileSystemRitual());
                bed.Publish(new ZProfileCmdOrbSet { slotId = 0, value = 5 });
                bed.Publish(new ZProfileCmdOrbSet { slotId = 1, value = 7 });
                bed.Publish(new ZProfileCmdRitualMeltingStart());
                // Stealing a totem orb mid-melt gives Stolen. Putting a value back into slot 0
                // resumes the ritual as InProgress.
                bed.Publish(new ZProfileCmdRitualOrbSteal { slotId = 0, time = DateTime.UtcNow });
                Assert.Equal(ZProfileDataRitual.State.Stolen, bed.profile.ritual.state);
                bed.Publish(new ZProfileCmdOrbSet { slotId = 0, value = 5 });
                Assert.Equal(ZProfileDataRitual.State.InProgress, bed.profile.ritual.state);

                // Slot 2 is an empty inventory slot, so this swap takes the other totem orb off
                // the totem.
                bed.Publish(new ZProfileCmdOrbsSwap { fromSlotId = 1, toSlotId = 2 });

                Assert.Equal(ZProfileDataRitual.State.Filling, bed.profile.ritual.state);
            }
        }

        [Fact]
        public void ANewPlayersLockedDefenceSlotUnlocksWhenTheSystemBeginsAtTheLevelOfItsCondition()
        {
            // Starts the server used by the network tests; the finally block stops it even when an
            // assertion fails.
            var server = FenriNo.Tests.Network.ZNetworkTransportTests.StartServer();
            try
            {
                using (var bed = new ProfileTestBed())
                {
                    // The login answer carries a new player's defence inventory, which is copied
                    // in before Join so the system begins on it.
                    var login = (ZServerLoginResponse)server.Answer(new ZClientLoginRequest { userName = "Ayla" }, new ZGameServerConnection(server));
                    bed.profile.defence.inventory.AddRange(login.profileData.defence.inventory);
                    bed.Join(new ZProfileSystemDefence());
                    // At the bed's default level, only the third slot stays locked after the
                    // system begins.
                    Assert.Equal(new[] { false, false, true }, bed.profile.defence.inventory.Select(x => x.locked));

                    // A later start at level 3: the system's begin meets slot 2's condition.
                    bed.holder.End();
                    // The level is raised between End and Begin, so the slot condition is checked
                    // again by Begin.
                    bed.profile.progress.level = 3;
                    bed.holder.Begin();
                    Assert.False(bed.profile.defence.inventory[2].locked);
                }
            }
            finally
            {
                FenriNo.Tests.Network.ZNetworkTransportTests.Stop(server);
            }
        }

        [Fact]
        public void DefenceMapsAreAddedSoldUnsealedSetIntoASlotAndWornByAnAttack()
        {
            using (var bed = new ProfileTestBed())
            {
                var general = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>();
                for (var i = 0; i < 3; i++)
                {
                    // Slots 0 and 1 get a base map from the general settings; slot 2 stays empty.
                    bed.profile.defence.inventory.Add(new ZProfileDataDefenceMapUnsealedSlot { index = i, map = i < 2 ? general.CreateBaseMap() : null });
                }
                // Gold starts at 100, so the 40 gold from the sale gives the 140 checked below.
                bed.profile.consumables.gold = 100;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemDefence());

                var first = new ZDefenceMapSealedSettings { id = "m1", rarity = 1 };
                var second = new ZDefenceMapSealedSettings { id = "m2", rarity = 1 };
                bed.Publish(new ZProfileCmdDefenceMapAdd { maps = { first, second }, source = "chest" });
                Assert.Equal(2, bed.profile.defence.sealedMaps.Count);

                // A common map sells for 40 gold.
                bed.Publish(new ZProfileCmdDefenceMapSell { map = second });
                Assert.Single(bed.Events<ZProfileEventDefenceMapSold>());
                Assert.Equal(140, bed.profile.consumables.gold);
                Assert.Equal("m1", Assert.Single(bed.profile.defence.sealedMaps).id);

                // The map is chosen for unsealing first, and only then is the unsealing started.
                bed.Publish(new ZProfileCmdDefenceMapSealedSetToUnseal { map = first });
                bed.Publish(new ZProfileCmdDefenceUnsealingStart());
                Assert.Single(bed.Events<ZProfileEventDefenceUnsealingStarted>());
                // A common map unseals in 30 minutes.
                bed.Publish(new ZProfileCmdDefenceUnsealingUpdate());
                // An update right after the start is still short of the 30 minutes.
                Assert.Empty(bed.Events<ZProfileEventDefenceUnsealingCompleted>());

                // Moving the start back 31 minutes passes the duration, so the next update
                // completes the unsealing.
                bed.profile.defence.unsealing.startTime -= TimeSpan.FromMinutes(31);
                bed.Publish(new ZProfileCmdDefenceUnsealingUpdate());
                var unsealed = Assert.Single(bed.Events<ZProfileEventDefenceUnsealingCompleted>()).mapUnsealed;
                // The room and the durability of the unsealed map are drawn at random, so only
                // their allowed ranges are checked.
                Assert.Contains(unsealed.roomId.value, new[] { "room_1", "room_2" });
                Assert.InRange(unsealed.initialDurability, 3, 5);
                Assert.False(bed.profile.defence.unsealing.isExecuting);

                // The unsealed map goes into slot 0, which held a base map.
                bed.Publish(new ZProfileCmdDefenceMapUnsealedSet { slotIndex = 0, unsealedMap = bed.profile.defence.unsealing.unsealedMap });
                Assert.Equal(unsealed.id, bed.profile.defence.inventory[0].map.id);
                // The base map it replaced is gone.
                Assert.Single(bed.Events<ZProfileEventDefenceMapDestroyed>());

                // The attack steals 30 gold, so 140 − 30 gives 110. Its single room result costs
                // the map in slot 0 one point of durability.
                var result = new ZProfileDataDefenceDungeonResult { userName = "raider", stolenGold = 30 };
                result.roomResults.Add(new ZProfileDataDefenceExplorationRoomResult());
                bed.Publish(new ZProfileCmdDefenceDungeonAttack { time = DateTime.UtcNow, result = result });

                Assert.Equal(110, bed.profile.consumables.gold);
                Assert.Equal(unsealed.initialDurability - 1, bed.profile.defence.inventory[0].map.currentDurability);
                var recorded = Assert.Single(bed.profile.defence.results);
                Assert.Equal("raider", recorded.userName);
                Assert.Equal(2, recorded.defenceMaps.Count);
                Assert.Single(bed.Events<ZProfileEventDefenceDungeonWasAttacked>());
            }
        }

        [Fact]
        public void UpgradesGradeRoomObjectsAndGeneratorsThatYieldGoldAndOrbs()
        {
            using (var bed = new ProfileTestBed())
            {
                GiveOrbSlots(bed);
                // Each monster type is keyed by its full type name, the same key that is read back
                // after the slime upgrade.
                foreach (var monster in new[] { typeof(ZMonsterOrkSettings), typeof(ZMonsterOctopusSettings), typeof(ZMonsterSlimeSettings), typeof(ZMonsterPoisonSlimeSettings), typeof(ZMonsterVaderSettings) })
                {
                    bed.profile.dungeon.objectsGrades[monster.FullName] = 1;
                }
                var dungeon = bed.profile.dungeon;
                // Both generators last one hour and were last emptied two hours ago, so each is
                // ready to yield when devastated.
                dungeon.goldGenerator.value = 100;
                dungeon.goldGenerator.duration = TimeSpan.FromHours(1);
                dungeon.goldGenerator.lastTimeGeneratorDevastated = DateTime.UtcNow.AddHours(-2);
                dungeon.orbsGenerator.duration = TimeSpan.FromHours(1);
                dungeon.orbsGenerator.valuesRange = new FenriNo.Settings.Core.ZRange<int> { min = 2, max = 4 };
                dungeon.orbsGenerator.lastTimeGeneratorDevastated = DateTime.UtcNow.AddHours(-2);
                // The gold and chips cover the costs of the two upgrades started below.
                bed.profile.consumables.gold = 1000;
                bed.profile.consumables.chips["slime"] = 3;
                bed.profile.consumables.chips["gold_mine"] = 3;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemRitual(), new ZProfileSystemUpgrades(), new ZProfileSystemDungeon());

                // One upgrade from each group, objects and dungeon, so both kinds are applied by
                // the same update.
                bed.Publish(new ZProfileCmdUpgradeStart { upgradeId = "slime_2", group = ZUpgradeGroup.Objects });
                bed.Publish(new ZProfileCmdUpgradeStart { upgradeId = "gold_mine_2", group = ZUpgradeGroup.Dungeon });
                // Moving every start time back 21 minutes lets a single update finish both
                // upgrades.
                bed.profile.upgrades.items.ForEach(x => x.startTime -= TimeSpan.FromMinutes(21));
                bed.Publish(new ZProfileCmdUpgradesUpdate());

                Assert.Equal(2, dungeon.objectsGrades[typeof(ZMonsterSlimeSettings).FullName]);
                Assert.Equal(2, dungeon.goldGenerator.gradeToApply);

                // The mine yields its full 100 gold, then takes the new grade's 250.
                bed.Publish(new ZProfileCmdDevastateGoldGenerator());
                // 300 gold was spent on the upgrades, and the 100 held by the mine is added at the
                // devastation.
                Assert.Equal(1000 - 300 + 100, bed.profile.consumables.gold);
                Assert.Equal(100, Assert.Single(bed.Events<ZProfileEventGoldGeneratorDevasted>()).minedValue);
                Assert.Equal(250, dungeon.goldGenerator.value);
                Assert.Equal(2, dungeon.goldGenerator.grade);

                // The value is read before devastating, since the event must report this same draw
                // from the 2 to 4 range.
                var orb = dungeon.orbsGenerator.valueToDevastate;
                Assert.InRange(orb, 2, 4);
                bed.Publish(new ZProfileCmdDevastateOrbsGenerator());
                Assert.Equal(orb, Assert.Single(bed.Events<ZProfileEventOrbsGeneratorDevasted>()).devastatedValue);
                // The orb lands in a free inventory slot of the ritual.
                Assert.Single(bed.profile.ritual.orbsContainer.slots, x => x.orbValue == orb && x.id >= 2);
                // Once emptied, the orbs generator is no longer ready.
                Assert.False(dungeon.orbsGenerator.readyToDevastate);
            }
        }

        [Fact]
        public void EachKindOfRewardLandsInTheProfile()
        {
            using (var bed = new ProfileTestBed())
            {
                GiveOrbSlots(bed);
                bed.profile.progress.level = 1;
                // The hammer count starts at 0, so after the reward it equals the reward's count
                // of 2.
                bed.profile.consumables.powerUps[ZGpPowerUpType.Hammer] = 0;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemChest(), new ZProfileSystemDefence(),
                         new ZProfileSystemRitual(), new ZProfileSystemShield(), new ZProfileSystemProgress());

                // One code for each reward kind; each is turned into reward settings by
                // ZRewardSettingsFactory.Create.
                var codes = new[] { "gold-50", "gem-5", "key-2", "chip-slime-3", "defence_map-2-1", "powerup-Hammer-2", "shield-60", "xp-30", "orb-4", "star-3" };
                var rewards = codes.Select(ZRewardSettingsFactory.Create).ToArray();
                // Every code must yield a reward. A null would fail here rather than inside the
                // enrolment.
                Assert.All(rewards, Assert.NotNull);
                // A single command enrols all ten rewards, which is why exactly one enrolled event
                // is expected at the end.
                bed.Publish(new ZProfileCmdRewardEnroll { rewards = rewards, source = "test" });

                var consumables = bed.profile.consumables;
                Assert.Equal(50, consumables.gold);
                Assert.Equal(5, consumables.gems);
                Assert.Equal(2, consumables.keys.value);
                Assert.Equal(3, consumables.chips["slime"]);
                Assert.Equal(2, consumables.powerUps[ZGpPowerUpType.Hammer]);
                Assert.Equal(2, Assert.Single(bed.profile.defence.sealedMaps).rarity);
                // The 60-minute shield is checked within a window of one minute either side, to
                // allow for the time the test takes to run.
                Assert.InRange(bed.profile.shield.endTime, DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddMinutes(61));
                Assert.Equal(30, bed.profile.progress.xp);
                // The orb of value 4 must land in exactly one slot.
                Assert.Single(bed.profile.ritual.orbsContainer.slots, x => x.orbValue == 4);
                Assert.Equal(3, bed.profile.chest.stars);
                Assert.Single(bed.Events<ZProfileEventRewardEnrolled>());
            }
        }
    }
}
