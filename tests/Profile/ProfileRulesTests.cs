/*
 * Tests profile rules that span several systems. Stars fill chests into three slots, and analytics
 * record purchases, spent gold and opened chests. A shared helper joins the consumables, reward,
 * chest and tutorial systems for a player past the tutorial. Extra systems passed to it join in
 * the same Join call.
 */
using System;
using FenriNo.AppLogic.Analytics.Common.Profile;
using FenriNo.AppLogic.Analytics.Server.Profile;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Server.Profile;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.AppLogic.Tutorial.Server.Profile;
using Xunit;

namespace FenriNo.Tests.Profile
{
    [Collection("EngineLoop")]
    public class ProfileRulesTests
    {
        /// <summary>
        /// Extra systems are appended after the four chest-related ones and joined together with
        /// them.
        /// </summary>
        private static void JoinChestSystems(ProfileTestBed bed, params FenriNo.AppLogic.Profile.Common.ZProfileSystemT<FenriNo.AppLogic.Profile.Common.ZProfileData>[] more)
        {
            // A player past the tutorial: the tutorial system gives the chest system the regular
            // generator of the next chest type.
            bed.profile.tutorial.status = ZProfileDataTutorial.Status.Completed;
            var systems = new System.Collections.Generic.List<FenriNo.AppLogic.Profile.Common.ZProfileSystemT<FenriNo.AppLogic.Profile.Common.ZProfileData>>
            {
                new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemChest(), new ZProfileSystemTutorial()
            };
            systems.AddRange(more);
            bed.Join(systems.ToArray());
        }

        [Fact]
        public void StarsFillAChestIntoAFreeSlotAndStopBelowTheNextWhenTheSlotsAreFull()
        {
            using (var bed = new ProfileTestBed())
            {
                JoinChestSystems(bed);
                // Stars are set after Join, so the add below starts from exactly 3.
                bed.profile.chest.stars = 3;

                // 3 + 2 reaches the 4 stars of a chest: it goes into the first slot, 1 star stays.
                bed.Publish(new ZProfileCmdChestStarsAdd { count = 2 });
                var put = Assert.Single(bed.Events<ZProfileEventChestPutToSlot>());
                // The first chest takes slot 0.
                Assert.Equal(0, put.slotIndex);
                Assert.Equal(1, bed.profile.chest.stars);

                // Added chests take the free slots 1 and 2, which fills all three slots.
                bed.Publish(new ZProfileCmdChestAdd { chestType = "gold", stars = 3 });
                bed.Publish(new ZProfileCmdChestAdd { chestType = "mystic", stars = 3 });
                Assert.Equal(3, bed.Events<ZProfileEventChestPutToSlot>().Count);

                // All three slots are taken: the stars stop one short of a chest.
                bed.Publish(new ZProfileCmdChestStarsAdd { count = 9 });
                Assert.Equal(3, bed.Events<ZProfileEventChestPutToSlot>().Count);
                Assert.Equal(3, bed.profile.chest.stars);
            }
        }

        [Fact]
        public void AnalyticsCountPurchasesOpenedChestsAndSpentGold()
        {
            using (var bed = new ProfileTestBed())
            {
                // Gold is set before joining, so the later spend of 30 has enough to succeed.
                bed.profile.consumables.gold = 100;
                JoinChestSystems(bed, new ZProfileSystemAnalytics());
                // Joining the analytics system stamps a first launch date in place of the default.
                Assert.NotEqual(default(DateTime), bed.profile.analytics.firstLaunchDate);

                bed.Publish(new ZProfileCmdAnalyticsPurchaseMade { productId = "gems_pack_1" });
                bed.Publish(new ZProfileCmdTrySpendGold { value = 30, destination = "shop" });
                // The open carries slotIndex -1 and a chest type, and analytics count it under
                // that type.
                bed.Publish(new ZProfileCmdChestOpen { slotIndex = -1, chestType = "wooden" });

                var analytics = bed.profile.analytics;
                Assert.True(analytics.isPayer);
                // Spending is recorded with a negative sign: 30 gold spent is stored as -30.
                Assert.Equal(-30, analytics.spentConsumables["gold"]);
                Assert.Equal(1, analytics.openedChests["wooden"]);
                // The latest analytics event carries the counts as they stand after all three
                // commands.
                var last = bed.Events<ZProfileEventAnalyticsDataChanged>()[bed.Events<ZProfileEventAnalyticsDataChanged>().Count - 1];
                Assert.Equal(1, last.profileData.openedChests["wooden"]);
                // The event carries a copy, not the profile's own section.
                Assert.NotSame(analytics, last.profileData);
            }
        }
    }
}
