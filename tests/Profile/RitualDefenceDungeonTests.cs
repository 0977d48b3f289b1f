using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Server.Profile;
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

                bed.Publish(new ZProfileCmdOrbSet { slotId = 0, value = 5 });
                Assert.Equal(ZProfileDataRitual.State.WaitingOrb, bed.profile.ritual.state);
                bed.Publish(new ZProfileCmdOrbSet { slotId = 1, value = 7 });
                Assert.Equal(ZProfileDataRitual.State.Filling, bed.profile.ritual.state);

                bed.Publish(new ZProfileCmdRitualMeltingStart());
                // A total of 12 falls in the first range of ritual_total: ten minutes.
                var started = Assert.Single(bed.Events<ZProfileEventRitualMeltingStarted>());
                Assert.Equal(TimeSpan.FromMinutes(10), started.duration);
                Assert.Equal(ZProfileDataRitual.State.Melting, bed.profile.ritual.state);
                Assert.True(bed.profile.ritual.orbsContainer.GetSlot(0).locked);

                bed.Publish(new ZProfileCmdRitualMeltingUpdate());
                Assert.Empty(bed.Events<ZProfileEventRitualCompleted>());
                Assert.InRange(bed.Events<ZProfileEventRitualMeltingUpdated>().Last().progress, 0f, 0.1f);

                bed.profile.ritual.ritualStartTime -= TimeSpan.FromMinutes(11);
                bed.Publish(new ZProfileCmdRitualMeltingUpdate());

                var completed = Assert.Single(bed.Events<ZProfileEventRitualCompleted>());
                Assert.Equal(12, completed.orbValue);
                Assert.Equal(12, bed.profile.ritual.orbsContainer.GetSlot(0).orbValue);
                Assert.Equal(0, bed.profile.ritual.orbsContainer.GetSlot(1).orbValue);
                Assert.False(bed.profile.ritual.orbsContainer.GetSlot(0).locked);
                Assert.Equal(1, bed.profile.ritual.ritualIndex);
                Assert.Equal(ZProfileDataRitual.State.WaitingOrb, bed.profile.ritual.state);
            }
        }
    }
}
