/*
 * Drives single profile systems through a ProfileTestBed. Each test seeds bed.profile, joins the
 * systems under test, publishes commands, then checks both the changed profile data and the events
 * that bed.Events<T> has collected. Timed features such as key refill, chest unlocking and
 * upgrades are advanced by moving their stored start time into the past and then publishing the
 * matching update command, so no test waits. Systems that feed each other are joined in one call:
 * a chest pays out through the reward and consumables systems, and an upgrade spends through
 * consumables. bed.saved holds each batch handed over for saving, which lets tests count saves.
 */
using System;
using System.Linq;
using FenriNo.AppLogic.Chest.Common.Logic;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Chest.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Progress.Server.Profile;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.AppLogic.Shield.Server.Profile;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.AppLogic.Tutorial.Server.Profile;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Server.Profile;
using FenriNo.Profile.Commands;
using FenriNo.Profile.Events;
using Xunit;

namespace FenriNo.Tests.Profile
{
    /// <summary>
    /// Each profile system from a command to its events and the changed profile data.
    /// </summary>
    [Collection("EngineLoop")]
    public class ProfileSystemsTests
    {
        /// <summary>
        /// Worked numbers: 300 gold minus 120 leaves 180. The second spend of 500 is more than
        /// those 180, so it fails and leaves the gold as it is. The result is one changed event
        /// with delta -120 and one failed event.
        /// </summary>
        [Fact]
        public void GoldIsSpentAndASpendBeyondTheStockFails()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.consumables.gold = 300;
                bed.Join(new ZProfileSystemConsumables());

                bed.Publish(new ZProfileCmdTrySpendGold { value = 120, destination = "shop" });
                bed.Publish(new ZProfileCmdTrySpendGold { value = 500, destination = "shop" });

                Assert.Equal(180, bed.profile.consumables.gold);
                var changed = Assert.Single(bed.Events<ZProfileEventGoldChanged>());
                Assert.Equal(-120, changed.delta);
                Assert.Equal("profile-1", changed.profileId);
                Assert.Single(bed.Events<ZProfileEventGoldChangeFailed>());
                // Both batches went to the provider to be saved.
                Assert.Equal(2, bed.saved.Count);
            }
        }

        /// <summary>
        /// Keys held above the limit (earned past it) and spent back below it start their refill
        /// from the spend, so the hours spent full pay no key.
        /// </summary>
        [Fact]
        public void KeysSpentFromAboveTheLimitRefillFromTheSpend()
        {
            using (var bed = new ProfileTestBed())
            {
                // Seven keys against a limit of five, last used ten hours ago. Spending three
                // leaves four, which is below the limit, so the refill clock must restart at the
                // spend.
                bed.profile.consumables.keys = new ZProfileDataKeys { value = 7, maxValue = 5, keyUsedLastTime = DateTime.UtcNow.AddHours(-10) };
                bed.Join(new ZProfileSystemConsumables());

                bed.Publish(new ZProfileCmdTrySpendKeys { value = 3, destination = "door" });
                // The update command is what grants refilled keys. The asserts show it granted
                // none and moved keyUsedLastTime to within a minute of now.
                bed.Publish(new ZProfileCmdKeysUpdate());

                Assert.Equal(4, bed.profile.consumables.keys.value);
                Assert.InRange(bed.profile.consumables.keys.keyUsedLastTime, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
            }
        }

        [Fact]
        public void AChestPutIntoASlotUnlocksOverTimeAndOpensIntoRewards()
        {
            using (var bed = new ProfileTestBed())
            {
                var chest = new ZProfileSystemChest();
                // Rewards and consumables are joined because opening the chest enrolls rewards
                // that end up as profile gold.
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), chest);
                // The tutorial system sets the generator of the next chest type once it has begun.
                chest.nextChestGenerator = new ZNextChestTypeGeneratorBase(
                    ZSettingsManager.instance.GetSettings<ZChestGeneralSettings>(), () => bed.profile);

                // Adding a chest places it into a free slot, and the slotIndex from the put event
                // addresses every later chest command.
                bed.Publish(new ZProfileCmdChestAdd { chestType = "wooden", stars = 0 });

                var put = Assert.Single(bed.Events<ZProfileEventChestPutToSlot>());
                var slot = bed.profile.chest.slots[put.slotIndex];
                Assert.Equal("wooden", slot.chestType);
                Assert.Equal(ZProfileDataChestSlot.State.Closed, slot.state);

                bed.Publish(new ZProfileCmdChestUnlockingStart { slotIndex = put.slotIndex });
                Assert.Equal(ZProfileDataChestSlot.State.UnlockingProgress, bed.profile.chest.slots[put.slotIndex].state);
                // A wooden chest unlocks in 15 minutes: before that it stays locked.
                bed.Publish(new ZProfileCmdChestUnlockingUpdate { slotIndex = put.slotIndex });
                Assert.Equal(ZProfileDataChestSlot.State.UnlockingProgress, bed.profile.chest.slots[put.slotIndex].state);

                // Moving startTime back 16 minutes puts the slot one minute past its 15-minute
                // unlock time, so the next update unlocks it.
                bed.profile.chest.slots[put.slotIndex].startTime -= TimeSpan.FromMinutes(16);
                bed.Publish(new ZProfileCmdChestUnlockingUpdate { slotIndex = put.slotIndex });
                Assert.Equal(ZProfileDataChestSlot.State.Unlocked, bed.profile.chest.slots[put.slotIndex].state);

                // Opening an unlocked slot consumes its two rewards and empties the slot. Gold was
                // never seeded here, so the profile's gold equals the rolled amount.
                bed.Publish(new ZProfileCmdChestOpen { slotIndex = put.slotIndex, chestType = "wooden" });

                var consumed = Assert.Single(bed.Events<ZProfileEventChestRewardsConsumed>());
                Assert.Equal(2, consumed.consumedRewards.Length);
                Assert.All(consumed.consumedRewards, Assert.NotNull);
                // The gold of the gold_small table (50 to 100) lands in the profile.
                Assert.InRange(bed.profile.consumables.gold, 50, 100);
                Assert.Equal(ZProfileDataChestSlot.State.Empty, bed.profile.chest.slots[put.slotIndex].state);
            }
        }

        [Fact]
        public void ATutorialStepIsSavedWhileOtherChangesOfANewPlayerAreNot()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.consumables.gold = 100;
                // The tutorial system joins with the chest, reward and consumables systems, and
                // its effect on chest data shows right after joining.
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemChest(), new ZProfileSystemTutorial());
                // The tutorial system gave the chest system its generator and a next chest type.
                Assert.False(string.IsNullOrEmpty(bed.profile.chest.nextChestType));
                // Saves so far are taken as a baseline, so the counts below measure only the
                // commands that follow.
                var saves = bed.saved.Count;

                bed.Publish(new ZProfileCmdTutorialStepStart { step = 3 });
                Assert.Equal("3", bed.profile.tutorial.currentStep);
                Assert.Single(bed.Events<ZProfileEventTutorialStarted>());
                Assert.Equal(saves + 1, bed.saved.Count);

                // During the tutorial a plain change is not saved (step 3 saves nothing by itself).
                bed.Publish(new ZProfileCmdTrySpendGold { value = 10, destination = "tutorial" });
                // 100 - 10 = 90: the spend reaches the profile even though no save follows it.
                Assert.Equal(90, bed.profile.consumables.gold);
                Assert.Equal(saves + 1, bed.saved.Count);

                // Completing the tutorial saves once more, and that last batch holds only the
                // completed event.
                bed.Publish(new ZProfileCmdTutorialComplete());
                Assert.Equal(ZProfileDataTutorial.Status.Completed, bed.profile.tutorial.status);
                Assert.Equal(saves + 2, bed.saved.Count);
                Assert.IsType<ZProfileEventTutorialCompleted>(Assert.Single(bed.saved.Last()));
            }
        }

        [Fact]
        public void XpRaisesTheLevelAtTheThresholdOfTheSettings()
        {
            using (var bed = new ProfileTestBed())
            {
                // Level 1 with 90 xp. Adding 30 makes 120, which passes the 100 needed for level 2
                // and carries 120 - 100 = 20 xp into the new level.
                bed.profile.progress.level = 1;
                bed.profile.progress.xp = 90;
                bed.Join(new ZProfileSystemProgress());

                // Level 2 needs 100 xp in the shipped progress settings.
                bed.Publish(new ZProfileCmdXpAdd { value = 30, source = "game_result" });

                Assert.Equal(2, bed.profile.progress.level);
                Assert.Equal(20, bed.profile.progress.xp);
                var levelChanged = Assert.Single(bed.Events<ZProfileEventLevelChanged>());
                Assert.Equal(1, levelChanged.oldValue);
                Assert.Equal(2, levelChanged.newValue);

                // Reaching the top level (5, at 900 xp) pins the xp there: the changes the client's
                // progress manager adds up go from 430 to 900.
                bed.profile.progress.level = 4;
                // Counts the xp events already published, so only those from the next command are
                // summed.
                bed.profile.progress.xp = 430;
                var from = bed.Events<ZProfileEventXpChanged>().Count;
                // 430 + 540 = 970 would overshoot the top level's 900. The xp stops at 900, and
                // the new events' deltas add up to 470, so a client summing them from 430 also
                // ends at 900.
                bed.Publish(new ZProfileCmdXpAdd { value = 540, source = "game_result" });
                Assert.Equal(900, bed.profile.progress.xp);
                Assert.Equal(900, 430 + bed.Events<ZProfileEventXpChanged>().Skip(from).Sum(x => x.delta));
            }
        }

        [Fact]
        public void AnUpgradeCostsItsGoldRunsItsTimeAndRaisesTheGrade()
        {
            using (var bed = new ProfileTestBed())
            {
                // Starting with 500 gold and 3 slime chips, slime_2 is expected to take 100 gold
                // (500 to 400) and 2 chips (3 to 1).
                bed.profile.consumables.gold = 500;
                bed.profile.consumables.chips["slime"] = 3;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemUpgrades());

                bed.Publish(new ZProfileCmdUpgradeStart { upgradeId = "slime_2", group = ZUpgradeGroup.Objects });

                Assert.Single(bed.Events<ZProfileEventUpgradeStarted>());
                Assert.Equal(400, bed.profile.consumables.gold);
                // The running upgrade is kept so that its startTime can be moved back below.
                var running = Assert.Single(bed.profile.upgrades.items);

                // The upgrade runs 10 minutes: an update before its end completes nothing.
                bed.Publish(new ZProfileCmdUpgradesUpdate());
                Assert.Empty(bed.Events<ZProfileEventUpgradeCompleted>());

                // Shifting the start 11 minutes back puts it past the 10-minute run. The next
                // update completes the upgrade, removes it from items and sets the slime grade to
                // 2.
                running.startTime -= TimeSpan.FromMinutes(11);
                bed.Publish(new ZProfileCmdUpgradesUpdate());

                Assert.Single(bed.Events<ZProfileEventUpgradeCompleted>());
                Assert.Empty(bed.profile.upgrades.items);
                Assert.Equal(2, bed.profile.upgrades.grades["slime"]);
                Assert.Equal(1, bed.profile.consumables.chips["slime"]);
            }
        }

        [Fact]
        public void AnUpgradeWithoutEnoughGoldDoesNotStart()
        {
            using (var bed = new ProfileTestBed())
            {
                // 50 gold is below the 100 that slime_2 takes, so the start fails with the gold
                // reason, and neither the gold nor the upgrade list changes.
                bed.profile.consumables.gold = 50;
                bed.profile.consumables.chips["slime"] = 3;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemUpgrades());

                bed.Publish(new ZProfileCmdUpgradeStart { upgradeId = "slime_2", group = ZUpgradeGroup.Objects });

                var failed = Assert.Single(bed.Events<ZProfileEventUpgradeStartFailed>());
                Assert.Equal(ZProfileEventUpgradeStartFailed.failReasonGold, failed.reason);
                Assert.Equal(50, bed.profile.consumables.gold);
                Assert.Empty(bed.profile.upgrades.items);
            }
        }

        [Fact]
        public void AShieldIsSetLengthenedAndRemoved()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.Join(new ZProfileSystemShield());

                // Taking now before the command bounds the end time from below, and reading now
                // again in the assert bounds it from above.
                var before = DateTime.UtcNow;
                bed.Publish(new ZProfileCmdShieldIncreaseTime { value = TimeSpan.FromHours(2), source = "shop" });
                var firstEnd = bed.profile.shield.endTime;
                Assert.InRange(firstEnd, before.AddHours(2), DateTime.UtcNow.AddHours(2));

                // A running shield grows from its end, not from now.
                bed.Publish(new ZProfileCmdShieldIncreaseTime { value = TimeSpan.FromHours(1), source = "reward" });
                Assert.Equal(firstEnd.AddHours(1), bed.profile.shield.endTime);

                // Removing the shield moves its end to no later than now.
                bed.Publish(new ZProfileCmdShieldRemove());
                Assert.True(bed.profile.shield.endTime <= DateTime.UtcNow);

                // Each of the three commands publishes one update event, and the last one carries
                // the final end time.
                var updates = bed.Events<ZProfileEventShieldUpdated>();
                Assert.Equal(3, updates.Count);
                Assert.Equal(bed.profile.shield.endTime, updates.Last().endTime);
            }
        }
    }
}
