/*
 * Drives the client's chest flow on the engine loop. Login joins the consumables, reward and chest
 * profile systems to the bed's profile, then sets a clone of that profile on the client's profile
 * manager. The tests then read the client's view through the managers (GetSlotData, popups) and
 * the server's state through bed.profile. Jobs are scheduled and the loop is stepped with RunUntil
 * until a state or popup appears. UI is worked by pressing buttons found by their hierarchy path.
 * Tests that open chests collect exceptions from Unity's log callback and expect none.
 */
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Chest.Common.Logic;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Chest.Server.Profile;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Client.Ui;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Profile;
using FenriNo.Tests.Profile;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Chest
{
    /// <summary>
    /// The chest jobs of the client and its chest popups over the profile systems, on the engine loop.
    /// </summary>
    [Collection("EngineLoop")]
    public class ChestClientTests
    {
        /// <summary>
        /// The profile systems joined on the profile, and the client's copy of it set as a login does.
        /// </summary>
        internal static ProfileTestBed Login(int gems, System.Action<ZProfileData> prepare = null)
        {
            // The bed is returned undisposed; each caller wraps it in using, so it is disposed
            // when the test ends.
            var bed = new ProfileTestBed();
            EngineLoop.paced = false;
            // These defaults are set before prepare runs, so a callback can override them, as the
            // tutorial tests do with nextChestType "tutorial1".
            bed.profile.consumables.gems = gems;
            bed.profile.chest.nextChestType = "wooden";
            prepare?.Invoke(bed.profile);
            var chest = new ZProfileSystemChest();
            bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), chest);
            // The generator gets a lambda rather than the profile itself, so it reads bed.profile
            // each time it is called.
            chest.nextChestGenerator = new ZNextChestTypeGeneratorBase(
                ZSettingsManager.instance.GetSettings<ZChestGeneralSettings>(), () => bed.profile);
            // Setting a clone rather than bed.profile itself keeps the client's copy apart from
            // the profile the server systems change, as after a login.
            ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
            // The chest manager must be set up once the profile is set; the logout test checks
            // that it drops back to false.
            Assert.True(ZNewGlob<ZChestManager>.instance.isSetuped);
            Assert.NotNull(ZNewGlob<ZConsumablesManager>.instance);
            return bed;
        }

        private static void Press(ZUiBaseWidget view, string path)
        {
            // Transform.Find returns null for a wrong path, so a renamed widget fails here with a
            // NullReferenceException rather than a failed assertion.
            view.transform.Find(path).GetComponent<Button>().OnPointerClick(null);
        }

        /// <summary>
        /// A logout as the unlock completes (its profile update still on its way) cleans the chest
        /// manager up.
        /// </summary>
        [Fact]
        public void ALogoutAsAnUnlockCompletesCleansTheChestsUp()
        {
            using (var bed = Login(gems: 50, p => p.chest.nextChestType = "tutorial1"))
            {
                // Ten stars fill slot 0 with the next chest type, as the second test asserts for
                // the same setup.
                var stars = new ZJobChestStarsAdd(10);
                stars.Schedule();
                Assert.True(EngineLoop.RunUntil(() => stars.isFetched, 20));
                var chests = ZNewGlob<ZChestManager>.instance;
                new ZJobChestUnlockingStart(0).Schedule();
                Assert.True(EngineLoop.RunUntil(() => chests.GetSlotData(0).state == ZProfileDataChestSlot.State.Unlocking, 20));

                // Both sides are moved on by the same hour: the server slot's start time goes back
                // on bed.profile, and the client's unlocking job is shortened, so the client sees
                // the unlock complete and the server agrees.
                bed.profile.chest.slots[0].startTime -= System.TimeSpan.FromHours(1);
                chests.GetUnlockingJob(0).ReduceDuration(System.TimeSpan.FromHours(1));
                Assert.True(EngineLoop.RunUntil(() => chests.GetSlotData(0).state == ZProfileDataChestSlot.State.Unlocked, 20));
                // The logout is sent at once after the client sees Unlocked, with no further frame
                // run: the moment the summary describes.
                ZObjectExtEvent.SendEvent(bed, "logout");

                Assert.False(chests.isSetuped);
            }
        }

        /// <summary>
        /// The first stars chest after the tutorial is its "tutorial1" (the next chest type it
        /// left); the second one, opened in the same session, is revealed before its rewards.
        /// </summary>
        [Fact]
        public void StarsFillAChestThatUnlocksForGemsAndOpensIntoTheRewardPopup()
        {
            // The upgradable objects at their first grade, as a new player has them (a chip reward shows its next grade).
            using (var bed = Login(gems: 50, p =>
            {
                p.chest.nextChestType = "tutorial1";
                ZSettingsManager.instance.GetSettings<FenriNo.AppLogic.Upgrade.Common.Settings.ZUpgradeTableSettings>().items.ForEach(x => p.upgrades.grades[x.targetObjectKey] = 1);
            }))
            {
                var stars = new ZJobChestStarsAdd(10);
                stars.Schedule();
                Assert.True(EngineLoop.RunUntil(() => stars.isFetched, 20));
                // slot keeps the object read here; the later waits poll its state, so they rely on
                // the manager updating this same object rather than replacing it.
                var slot = ZNewGlob<ZChestManager>.instance.GetSlotData(0);
                Assert.Equal("tutorial1", slot.chestType);
                Assert.Equal(ZProfileDataChestSlot.State.LockedAndLoaded, slot.state);

                ZUiManager ui = ZNewGlob<ZUiManager>.instance;
                // The lobby's chest slot, once the chest has come into it, opens its action popup.
                ui.ShowScreen("lobby_screen");
                // The press is repeated every frame until it has opened the action popup, up to
                // 300 frames, because the chest may not be in the lobby's slot yet.
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    Press(ui.GetScreen("lobby_screen"), "_chestMashineLobbyWidget/slot_0/_button");
                    return ui.IsPopupShown(ZUiPopupKey.chestActionPopup);
                }, 300));
                ZUiBaseWidget action = ui.GetPopup(ZUiPopupKey.chestActionPopup);
                // The popup shows this chest as "x2" rewards and by its active "tutorial1" child.
                Assert.Equal("x2", action.transform.Find("_textRewardsCounter").GetComponent<Text>().text);
                Assert.True(action.transform.Find("tutorial1").gameObject.activeSelf);
                Press(action, "_startUnlockButton");
                Assert.True(EngineLoop.RunUntil(() => slot.state == ZProfileDataChestSlot.State.Unlocking, 20));
                // The tutorial's chest unlocks in 15 minutes, or at once for free.
                Assert.Equal(0, ZNewGlob<ZChestManager>.instance.GetUnlockingPriceToComplete(0));

                Press(action, "_completeUnlockButton");
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.chestRewardPopup), 50));
                // The free unlock spends no gems: the server profile still holds the 50 of the
                // login.
                Assert.Equal(50, bed.profile.consumables.gems);
                Assert.False(ui.IsPopupShown(ZUiPopupKey.chestActionPopup));
                // Once opened into the reward popup, the chest leaves the server's slot Empty.
                Assert.Equal(ZProfileDataChestSlot.State.Empty, bed.profile.chest.slots[0].state);

                // Each reward is shown one by one (from the popup's did-show, a frame after the
                // show), then all of them in the grid until claimed.
                ZUiBaseWidget rewards = ui.GetPopup(ZUiPopupKey.chestRewardPopup);
                EngineLoop.Step();
                // At most 5 presses, with 5 frames after each; a chest revealing more rewards than
                // that would leave the claim button hidden.
                for (int i = 0; i < 5 && !rewards.transform.Find("_claimButton").gameObject.activeSelf; i++)
                {
                    Press(rewards, "click_button");
                    EngineLoop.Run(5);
                }
                EngineLoop.Run(2);
                // Exactly one gold widget is both visible and set up: the grid's.
                var gold = Assert.Single(rewards.GetComponentsInChildren<ZUiRewardGoldWidget>(), x => x.isVisible && x.settings != null);
                // Before the claim, the grid's gold must equal the gold the server profile holds.
                Assert.Equal(bed.profile.consumables.gold, ((FenriNo.AppLogic.Consumables.Common.Reward.ZRewardGoldSettings)gold.settings).value);
                Press(rewards, "_claimButton");
                Assert.False(ui.IsPopupShown(ZUiPopupKey.chestRewardPopup));
                // After the claim the server's gold must lie between 50 and 100.
                Assert.InRange(bed.profile.consumables.gold, 50, 100);

                // The next chest, for its gems, is revealed when it opens.
                stars = new ZJobChestStarsAdd(10);
                stars.Schedule();
                // The wait needs both the stars job fetched and the client's slot refilled, since
                // the server's update can arrive after the job.
                Assert.True(EngineLoop.RunUntil(() => stars.isFetched && slot.state == ZProfileDataChestSlot.State.LockedAndLoaded, 300));
                // The lobby screen is still shown, so the same repeated press opens the action
                // popup again; action is the popup widget read before.
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    Press(ui.GetScreen("lobby_screen"), "_chestMashineLobbyWidget/slot_0/_button");
                    return ui.IsPopupShown(ZUiPopupKey.chestActionPopup);
                }, 300));
                Press(action, "_startUnlockButton");
                Assert.True(EngineLoop.RunUntil(() => slot.state == ZProfileDataChestSlot.State.Unlocking, 20));
                // Exceptions Unity logs while the second chest opens are gathered from its log
                // callback, and none may be seen.
                var thrown = new System.Collections.Generic.List<string>();
                Application.LogCallback log = (message, trace, type) => { if (type == LogType.Exception) thrown.Add(message); };
                Application.logMessageReceived += log;
                Press(action, "_completeUnlockButton");
                // The chest widget appearing in the reward popup marks the reveal; the five
                // further frames give a late exception time to be logged before the handler is
                // removed.
                Assert.True(EngineLoop.RunUntil(() => rewards.GetComponentInChildren<ZUiRewardChestWidget>() != null, 50));
                EngineLoop.Run(5);
                Application.logMessageReceived -= log;
                Assert.Empty(thrown);
                // The revealed reward carries chest settings, not one of the chest's contents.
                Assert.IsType<ZRewardChestSettings>(rewards.GetComponentInChildren<ZUiRewardChestWidget>().settings);
            }
        }

        /// <summary>
        /// Two gold rewards of one chest are revealed one by one with their own amounts, and the
        /// grid shows their sum.
        /// </summary>
        [Fact]
        public void TwoGoldRewardsOfAChestAreRevealedWithTheirOwnAmountsAndSummedInTheGrid()
        {
            using (var bed = Login(gems: 0))
            {
                ZUiManager ui = ZNewGlob<ZUiManager>.instance;
                // Two gold rewards of 100 and 50 go straight to the popup's Setup, with no chest
                // job, so only the popup's reveal and grid are exercised.
                var gold = new[] { new FenriNo.AppLogic.Consumables.Common.Reward.ZRewardGoldSettings { value = 100 }, new FenriNo.AppLogic.Consumables.Common.Reward.ZRewardGoldSettings { value = 50 } };
                ui.ShowPopup(ZUiPopupKey.chestRewardPopup).GetComponent<ZUiChestRewardPopupController>()
                    .Setup(new ZProfileEventChestRewardsConsumed { chestType = "wooden", consumedRewards = gold });
                ZUiBaseWidget rewards = ui.GetPopup(ZUiPopupKey.chestRewardPopup);
                var revealed = new System.Collections.Generic.List<string>();
                // One frame first, so the popup's did-show has run before the first press.
                EngineLoop.Step();
                for (int i = 0; i < 5 && !rewards.transform.Find("_claimButton").gameObject.activeSelf; i++)
                {
                    // Before each press the reward on show is read from the gold clone under
                    // _rewardParent; a press with no clone there adds nothing.
                    var shown = rewards.transform.Find("_openRewardWidget/_rewardParent/ZUiRewardGoldWidget(Clone)/_textValue");
                    if (shown != null) revealed.Add(shown.GetComponent<Text>().text);
                    Press(rewards, "click_button");
                    EngineLoop.Run(5);
                }
                EngineLoop.Run(2);
                // The reveals keep the rewards' order and their separate amounts.
                Assert.Equal(new[] { "100", "50" }, revealed);
                var grid = Assert.Single(rewards.GetComponentsInChildren<ZUiRewardGoldWidget>(), x => x.isVisible && x.settings != null);
                // The grid merges both into one gold widget: 100 + 50 = 150.
                Assert.Equal(150, ((FenriNo.AppLogic.Consumables.Common.Reward.ZRewardGoldSettings)grid.settings).value);
            }
        }

        /// <summary>
        /// After the tutorial (its throne step raised the hero's health), a chest of the rare chips
        /// table reveals its chip, of either object, with the next grade's progress, and ends with
        /// the claim button.
        /// </summary>
        [Fact]
        public void RareChipChestsAfterTheTutorialRevealEachChipAndEndWithTheClaim()
        {
            using (var bed = Login(gems: 0, p =>
            {
                ZSettingsManager.instance.GetSettings<FenriNo.AppLogic.Upgrade.Common.Settings.ZUpgradeTableSettings>().items.ForEach(x => p.upgrades.grades[x.targetObjectKey] = 1);
                // hero_health at grade 2 stands for the throne step of the summary; every other
                // object of the table stays at grade 1.
                p.upgrades.grades["hero_health"] = 2;
            }))
            {
                ZUiManager ui = ZNewGlob<ZUiManager>.instance;
                var thrown = new System.Collections.Generic.List<string>();
                Application.LogCallback log = (message, trace, type) => { if (type == LogType.Exception) thrown.Add(message); };
                Application.logMessageReceived += log;
                var revealed = new System.Collections.Generic.HashSet<string>();
                // Chests are opened again until chips of two different objects have been seen,
                // with 30 opens as the cap.
                for (int n = 0; n < 30 && revealed.Count < 2; n++)
                {
                    var open = new ZJobChestOpen("mystic");
                    open.Schedule();
                    // The open needs no slot or unlocking: the test waits directly for the reward
                    // popup.
                    Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.chestRewardPopup), 50));
                    ZUiBaseWidget rewards = ui.GetPopup(ZUiPopupKey.chestRewardPopup);
                    EngineLoop.Step();
                    // Up to 8 presses here, against 5 for the gold chests, before the claim button
                    // must show.
                    for (int i = 0; i < 8 && !rewards.transform.Find("_claimButton").gameObject.activeSelf; i++)
                    {
                        Press(rewards, "click_button");
                        EngineLoop.Run(5);
                    }
                    Assert.True(rewards.transform.Find("_claimButton").gameObject.activeSelf);
                    // As for the gold grid, only visible chip widgets with settings are counted.
                    foreach (var chip in rewards.GetComponentsInChildren<ZUiRewardChipWidget>())
                    {
                        if (chip.isVisible && chip.settings != null)
                            revealed.Add(((FenriNo.AppLogic.Upgrade.Common.Reward.ZRewardChipSettings)chip.settings).upgradeChip.upgradableObjectKey);
                    }
                    Press(rewards, "_claimButton");
                    // The open job is awaited after the claim, so the next chest starts only once
                    // this one is done.
                    Assert.True(EngineLoop.RunUntil(() => open.isFetched, 50));
                }
                Application.logMessageReceived -= log;
                Assert.Empty(thrown);
                // Sorted, the set must be exactly hero_health and vader: a chip of another object,
                // or only one of the two within 30 opens, fails the test.
                Assert.Equal(new[] { "hero_health", "vader" }, System.Linq.Enumerable.OrderBy(revealed, x => x));
            }
        }
    }
}
