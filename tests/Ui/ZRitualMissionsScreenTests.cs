/*
 * Exercises the ritual screen, the lobby, the missions popup and the tutorial arrow through their
 * widgets, while ProfileTestBed runs the profile systems. The ritual tests build the layout by
 * hand: eight orb slots, ids 0 and 1 as the ritual's slots shown as totem_0 and totem_1, and ids 2
 * to 7 as inventory shown as slot_2 to slot_7. Each test joins only the systems its scenario
 * needs. It gives ZProfileManager a clone of the bed's profile before any screen is shown.
 * Assertions read both bed.profile, which the systems change, and the shown widget texts, so a
 * change must reach both sides. Frame counts passed to EngineLoop are the time given for jobs and
 * transitions to settle.
 */
using FenriNo.AppLogic.Consumables.Client.Ui;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Mission.Server.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Client;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Server.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Profile;
using FenriNo.Settings.Dungeon;
using FenriNo.Tests.Profile;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Ui
{
    /// <summary>
    /// The ritual screen and the missions popup of the view list over the profile systems, with the
    /// client's own copy of the profile as the login gives it.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZRitualMissionsScreenTests
    {
        /// <summary>
        /// Reads the Text at a child path of a view. Transform.Find returns null for a path that
        /// does not exist, so a renamed widget surfaces here as an exception.
        /// </summary>
        private static string TextAt(ZUiBaseWidget view, string path)
        {
            return view.transform.Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void AnOrbDraggedFromTheInventoryOntoTheTotemMovesThere()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.ritual.orbsContainer.AddSlots(8);
                bed.profile.ritual.slotIds.AddRange(new[] { 0, 1 });
                bed.profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
                // Set on the bed's profile before Set clones it, so both the systems and the
                // screen start with an orb of 3 in slot 2.
                bed.profile.ritual.orbsContainer.GetSlot(2).orbValue = 3;
                bed.Join(new ZProfileSystemRitual());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                ZUiBaseWidget screen = ZNewGlob<ZUiManager>.instance.ShowScreen("ritual_screen");
                EngineLoop.Run(5);
                Assert.Equal("3", TextAt(screen, "slot_2/_valueText"));

                var orb = screen.transform.Find("slot_2/_orbWidget").GetComponent<ZUiOrbWidget>();
                // A pointer event with no event system, whose hovered list names the drop target;
                // the same event object is passed to both begin and end drag.
                var drop = new PointerEventData(null);
                drop.hovered.Add(screen.transform.Find("totem_0").gameObject);
                orb.OnBeginDrag(drop);
                orb.OnEndDrag(drop);
                // After ten frames the move has reached profile and screen alike: slot 0 holds 3,
                // slot 2 drops to 0, and both labels follow.
                EngineLoop.Run(10);

                Assert.Equal(3, bed.profile.ritual.orbsContainer.GetSlot(0).orbValue);
                Assert.Equal(0, bed.profile.ritual.orbsContainer.GetSlot(2).orbValue);
                Assert.Equal("3", TextAt(screen, "totem_0/_valueText"));
                Assert.Equal("0", TextAt(screen, "slot_2/_valueText"));

                // A second move, totem to totem, shows at once too.
                orb = screen.transform.Find("totem_0/_orbWidget").GetComponent<ZUiOrbWidget>();
                // The same event is reused with its target swapped to totem_1.
                drop.hovered[0] = screen.transform.Find("totem_1").gameObject;
                orb.OnBeginDrag(drop);
                orb.OnEndDrag(drop);
                EngineLoop.Run(10);
                // The source label is checked as well as the target, so a view that only updated
                // the destination would fail.
                Assert.Equal("0", TextAt(screen, "totem_0/_valueText"));
                Assert.Equal("3", TextAt(screen, "totem_1/_valueText"));
            }
        }

        /// <summary>
        /// The screen left while its gem speed-up waits on the shop (too few gems) shows its back
        /// and complete buttons usable when it is shown again.
        /// </summary>
        [Fact]
        public void TheRitualScreenLeftDuringAGemSpeedUpKeepsItsButtonsUsable()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.ritual.orbsContainer.AddSlots(8);
                bed.profile.ritual.slotIds.AddRange(new[] { 0, 1 });
                bed.profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemRitual());
                // The two orbs are set through published commands, so the ritual system applies
                // them before the clone is taken.
                bed.Publish(new ZProfileCmdOrbSet { slotId = 0, value = 5 });
                bed.Publish(new ZProfileCmdOrbSet { slotId = 1, value = 7 });
                var ui = ZNewGlob<ZUiManager>.instance;
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                ZUiBaseWidget screen = ui.ShowScreen("ritual_screen");
                EngineLoop.Run(5);
                var ritual = screen.GetComponent<ZUiRitualScreenController>();

                // Starting the ritual creates the melting job; completing it early needs gems the
                // profile lacks, which is why the shop opens.
                ritual.OnStartButtonClicked();
                Assert.True(EngineLoop.RunUntil(() => ZNewGlob<ZRitualManager>.instance.meltingJob != null, 60));
                ritual.OnCompleteButtonClicked();
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown("shop_popup"), 60));
                // The shop is closed and the screen is left and shown again while the speed-up is
                // still pending. The buttons checked afterwards belong to the controller obtained
                // at the first showing.
                ui.TryHidePopup("shop_popup");
                ui.ShowScreen("lobby_screen");
                EngineLoop.Run(5);
                ui.ShowScreen("ritual_screen");
                EngineLoop.Run(10);

                Assert.True(ritual.backButton.interactable);
                Assert.True(ritual.completeButton.interactable);
            }
        }

        [Fact]
        public void AnInventorySlotLockedByPriceSendsToTheGemShopThenUnlocksForItsGems()
        {
            using (var bed = new ProfileTestBed())
            {
                // Forty gems against the slot price of 60 shown below. After a 30-gem reward the
                // player has 70, pays 60 and keeps the 10 asserted later.
                bed.profile.consumables.gems = 40;
                bed.profile.ritual.orbsContainer.AddSlots(8);
                bed.profile.ritual.slotIds.AddRange(new[] { 0, 1 });
                bed.profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
                // Slots with id 5 and up start locked; slot 5 is bought through its button and
                // slot 6 through the job at the end.
                bed.profile.ritual.orbsContainer.slots.ForEach(x => x.locked = x.id >= 5);
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemRitual());
                var ui = ZNewGlob<ZUiManager>.instance;
                new GameObject("consumables_changes").AddComponent<ZUiGemsChangesController>();
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                ZUiBaseWidget screen = ui.ShowScreen("ritual_screen");
                EngineLoop.Run(5);
                Assert.Equal("60", TextAt(screen, "slot_5/unlock_by_gems/_priceText"));

                // Too few gems: the shop's gems instead, the slot locked.
                Button buy = screen.transform.Find("slot_5/unlock_by_gems/_buyButton").GetComponent<Button>();
                buy.onClick.Invoke();
                // With 40 gems the buy opens the shop instead of unlocking, and the slot stays
                // locked in the systems' profile.
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown("shop_popup"), 60));
                ui.TryHidePopup("shop_popup");
                Assert.True(bed.profile.ritual.orbsContainer.GetSlot(5).locked);

                // Grants 30 gems through the reward enrollment job, bringing the total from 40 to
                // 70.
                var earn = new ZJobRewardEnroll(new ZRewardBaseSettings[] { new ZRewardGemSettings { value = 30 } }, "dhud");
                earn.Schedule();
                Assert.True(EngineLoop.RunUntil(() => earn.isFetched, 60));
                // The same button is pressed again; this time the unlock goes through and the
                // button's object leaves the hierarchy.
                buy.onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => !bed.profile.ritual.orbsContainer.GetSlot(5).locked, 60));
                Assert.Equal(10, bed.profile.consumables.gems);
                Assert.False(buy.gameObject.activeInHierarchy);

                // The unlock job answers whether its slot was unlocked.
                var unlock = new ZJobUnlockSlot(6);
                unlock.Schedule();
                Assert.True(EngineLoop.RunUntil(() => unlock.isFetched, 60));
                // The answer is read only after the job is fetched, when it has been filled in.
                Assert.True(unlock.ans.isSuccessful);
            }
        }

        /// <summary>
        /// A slot bought before (unlocked at login) keeps its lock widget hidden, as the prefab
        /// holds it: no buy button.
        /// </summary>
        [Fact]
        public void ASlotUnlockedAtLoginShowsNoBuyButton()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.ritual.orbsContainer.AddSlots(8);
                bed.profile.ritual.slotIds.AddRange(new[] { 0, 1 });
                bed.profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
                // Only the ritual system is joined and no slot is locked, so slot 5 starts
                // unlocked.
                bed.Join(new ZProfileSystemRitual());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                ZUiBaseWidget screen = ZNewGlob<ZUiManager>.instance.ShowScreen("ritual_screen");
                EngineLoop.Run(5);
                // activeInHierarchy is false when the button or any of its parents is inactive, so
                // this holds whether the lock widget or the button itself is hidden.
                Assert.False(screen.transform.Find("slot_5/unlock_by_gems/_buyButton").gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// The lobby's first showing after the login runs its reveal and, with the did-show that
        /// follows, sends lobby_screen_opened once; its next showing sends it once more.
        /// </summary>
        [Fact]
        public void TheLobbySendsItsOpenedEventOncePerShowing()
        {
            using (var bed = new ProfileTestBed())
            {
                var opened = 0;
                var counter = new GameObject("counter");
                // The count is kept on a separate object, so every lobby_screen_opened sent is
                // counted.
                counter.SubscribeEvent("lobby_screen_opened", x => opened++);
                var ui = ZNewGlob<ZUiManager>.instance;
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                ui.ShowScreen("lobby_screen");
                EngineLoop.Run(30);
                // Thirty frames cover the first showing's reveal; reveal and did-show together
                // must give exactly one event.
                Assert.Equal(1, opened);

                ui.ShowScreen("ritual_screen");
                EngineLoop.Run(5);
                ui.ShowScreen("lobby_screen");
                EngineLoop.Run(5);
                // Leaving for the ritual screen and coming back adds one more, for a total of two.
                Assert.Equal(2, opened);
            }
        }

        [Fact]
        public void TheMissionHelpPointsAtTheRaidButtonAndGoesOnWhenItIsPressed()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemMission());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                var ui = ZNewGlob<ZUiManager>.instance;
                Transform lobby = ui.ShowScreen("lobby_screen").transform;
                EngineLoop.Run(2);
                // After two frames the lobby has registered its raid button under the
                // lobby_pvp_button key.
                Assert.Same(lobby.Find("_raidButton").gameObject, ZNewGlob<ZInteractableObjectsContainer>.instance.GetObject("lobby_pvp_button"));

                // The kill-monster mission's help closes the popup and, after its did-hide, points the arrow.
                ZUiBaseWidget popup = ui.ShowPopup("missions_popup");
                // One step lets the popup build its mission rows before the help button is looked
                // up.
                EngineLoop.Step();
                popup.transform.Find("_content/mission_0/_helpButton").GetComponent<Button>().onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => ZNewGlob<ZUiTutorialArrow>.instance.IsShown(), 60));
                Assert.False(ui.IsPopupShown("missions_popup"));

                lobby.Find("_raidButton").GetComponent<Button>().onClick.Invoke();
                // The arrow's hiding is polled, since it may take some frames after the press.
                Assert.True(EngineLoop.RunUntil(() => !ZNewGlob<ZUiTutorialArrow>.instance.IsShown(), 60));
            }
        }

        /// <summary>
        /// The arrow hidden in the frame it was shown in (a step pointing elsewhere at once) stays
        /// hidden: its content does not come up a frame later.
        /// </summary>
        [Fact]
        public void AnArrowHiddenInTheFrameItWasShownStaysHidden()
        {
            using (new ProfileTestBed())
            {
                var arrow = ZNewGlob<ZUiTutorialArrow>.instance;
                // Show and TryHide run in the same frame, before any step; the three frames that
                // follow are where the content would come back up if the hide were lost.
                arrow.Show(new GameObject("target").AddComponent<RectTransform>(), 30f);
                arrow.TryHide();
                EngineLoop.Run(3);

                Assert.False(arrow.IsShown());
                // Both the arrow's state and its _content object are checked, as either one could
                // show it.
                Assert.False(arrow.transform.Find("_content").gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheMissionsPopupShowsTheProgressMadeInPlay()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemMission());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                ZUiBaseWidget popup = ZNewGlob<ZUiManager>.instance.ShowPopup("missions_popup");
                EngineLoop.Step();
                // mission_0 is the kill-orks mission, at 0 of 2 before any kill.
                Assert.Equal("0/2", TextAt(popup, "_content/mission_0/_progressText"));

                // A destroyed-monster event on the gameplay bus, whose objectType names the ork
                // settings type, counts toward the ork mission.
                ZEventBus.GetBus(ZBusTag.gameplay).Publish(new ZGpEventMonsterDestroyed { objectType = typeof(ZMonsterOrkSettings).FullName });

                // No frames run between publishing and reading, so both the profile and the label
                // are updated during Publish.
                Assert.Equal("1/2", TextAt(popup, "_content/mission_0/_progressText"));
                Assert.Equal(1, ZNewGlob<ZProfileManager>.instance.profileData.missions.activeMissions["kill_orks_1"].current);
            }
        }

        /// <summary>
        /// The lobby's events, left with a level-up popup open: leaving the lobby ends the job,
        /// and the popup closed later goes on with nothing of the ended job, not even of the step it
        /// was in (the level-up stays for the next visit).
        /// </summary>
        [Fact]
        public void LobbyEventsEndWithTheLobbyLeftAndAPopupClosedLaterRunsNothingOfThem()
        {
            using (var bed = new ProfileTestBed())
            {
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                ZUiManager ui = ZNewGlob<ZUiManager>.instance;
                ui.ShowScreen("lobby_screen");
                // A level change to 2 is queued before the job runs, so the lobby events job
                // brings up the level-up popup.
                ZNewGlob<FenriNo.AppLogic.Progress.Client.ZProgressManager>.instance.eventHolder.Add(new FenriNo.Profile.Events.ZProfileEventLevelChanged { newValue = 2 });
                var job = new FenriNo.Menu.Jobs.ZJobShowLobbyEvents();
                job.Schedule();
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.levelUpPopup), 100));
                var errors = new System.Collections.Generic.List<string>();
                // Only exceptions are collected; they would come from the ended job's code running
                // when the popup closes.
                Application.LogCallback log = (message, stackTrace, type) => { if (type == LogType.Exception) errors.Add(message); };
                Application.logMessageReceived += log;

                ui.ShowScreen("result_screen");
                EngineLoop.Run(5);
                ui.HidePopup(ZUiPopupKey.levelUpPopup);
                EngineLoop.Run(5);

                // Removed before the asserts, so a failing assertion does not leave the handler on
                // Application's static event.
                Application.logMessageReceived -= log;
                Assert.True(job.isFetched);
                Assert.Empty(errors);
                // The level change is still held exactly once, left for the next visit to the
                // lobby.
                Assert.Single(ZNewGlob<FenriNo.AppLogic.Progress.Client.ZProgressManager>.instance.eventHolder.Get<FenriNo.Profile.Events.ZProfileEventLevelChanged>());
            }
        }
    }
}
