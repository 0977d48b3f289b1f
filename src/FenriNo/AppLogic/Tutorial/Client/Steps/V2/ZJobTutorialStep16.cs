/*
 * Runs a tutorial step as a coroutine that locks most of the lobby, waits until a chest of type
 * "tutorial4" sits in a chest slot, and then walks the player through unlocking it. CoExecute
 * calls DisableWidgets, CoWaitChest and CoOpenChest in that order. The chest wait relies on the
 * _chestGenerated flag, which OnChestGenerated sets when the chest machine widget's receive
 * animation finishes. The unlock walk-through moves an arrow from the slot to the start-unlock and
 * complete-unlock buttons, waiting for the matching profile events on the "appLogic" bus, and it
 * ends once the chest reward popup has been shown and closed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Dungeon.Common;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Pve.Client;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Settings.Client;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Shield.Common;
using FenriNo.AppLogic.Tutorial.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Common;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Screens.Result;
using FenriNo.Menu.Widgets;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep(index = 16)]
    public class ZJobTutorialStep16 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Cleared just before CoWaitChest starts waiting and set to true only by OnChestGenerated.
        /// Unity's WaitWhile re-checks it every frame.
        /// </summary>
        bool _chestGenerated;
        /// <summary>
        /// Each property access looks the controller up again by its key, and nothing is cached
        /// between calls.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }
        public ZUiPveMapScreenController pveMapScreenController
        {
            get { return GetScreenController<ZUiPveMapScreenController>("pve_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get
            {
                return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);
            }
        }

        public ZUiChestActionPopupController chestActionPopupController
        {
            get
            {
                return GetPopupController<ZUiChestActionPopupController>(ZUiPopupKey.chestActionPopup);
            }
        }

        /// <summary>
        /// DisableWidgets runs first so the player can only reach what the step unlocks later.
        /// CoWaitChest must finish before CoOpenChest, because CoOpenChest searches the slots for
        /// the "tutorial4" chest.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoWaitChest();
            yield return CoOpenChest();
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {            
            // If the step is cut short while CoWaitChest is still waiting, the handler would stay
            // attached to the widget. Removing a delegate that is not subscribed leaves the
            // handler unchanged.
            lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= OnChestGenerated;
            base.DoForceFetch(ans, ref restoringJob);
        }


        /// <summary>
        /// Makes every lobby widget visible but locked, hides the offer widget and switches off the
        /// named buttons. On the PvE map it unlocks the raid and back buttons, and each level
        /// widget depending on its stars.
        /// </summary>
        private void DisableWidgets()
        {            
            foreach (var w in lobbyScreenController.GetWidgets())
            {
                w.isVisible = true;
                w.isInteractable = false;
            }            
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
            
            pveMapScreenController.raidButton.isInteractable = true;
            pveMapScreenController.backButton.interactable = true;
            // starsCount 0, 1 or 2 leaves the level playable, while 3 or any negative value locks
            // it. For example, levels with 2 and 3 stars end up unlocked and locked.
            pveMapScreenController.GetLevelWidgets().ToList().ForEach(x =>
            {
            if(x.starsCount >= 0 && x.starsCount < 3)
                {
                    x.isInteractable = true;                  
                }
            else
                {
                    x.isInteractable = false; 
                }
            });
            var sw = lobbyScreenController.chestMashineLobbyWidget;
            sw.isInteractable = false;
            // Each chest slot is locked individually in addition to the slot container, so tapping
            // a slot does nothing until CoOpenChest unlocks one.
            sw.GetSlotWidgets().ToList().ForEach(slot =>
            {
                slot.isInteractable = false;
            });
        }

        /// <summary>
        /// Makes sure the lobby is on screen and the loading and splash popups are gone, then waits
        /// for the chest animation only when needed.
        /// </summary>
        private IEnumerator CoWaitChest()
        {
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                // Waits one frame so the lobby screen can come up before the popups above it are
                // hidden.
                yield return null;
            }
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            var eventsPutToSlot = ZNewGlob<ZChestManager>.instance.eventHolder.Get<ZProfileEventChestPutToSlot>();
            // Waits when no non-empty slot holds a "tutorial4" chest, or when any put-to-slot
            // event is pending even though such a chest is found. Example: slots [Empty, null,
            // tutorial4 locked] with no events gives FindIndex 2, so the wait is skipped.
            if (ZNewGlob<ZChestManager>.instance.profileData.slots.ToList().FindIndex(x => x != null && x.state != ZProfileDataChestSlot.State.Empty && x.chestType == "tutorial4") < 0 || eventsPutToSlot.Count > 0)
            {
                // The handler is attached before the flag is cleared and the wait starts, and it
                // is detached as soon as the wait ends.
                lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler += OnChestGenerated;
                _chestGenerated = false;
                yield return new WaitWhile(() => _chestGenerated == false);
                lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= OnChestGenerated;
            }
        }

        private IEnumerator CoOpenChest()
        {
            // One-second pause before the tooltip and arrow appear.
            yield return new WaitForSeconds(1f);

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_18");
            var slotsWidget = lobbyScreenController.chestMashineLobbyWidget;
            slotsWidget.isInteractable = true;
            // FirstOrDefault yields null when no slot holds a "tutorial4" chest. In that case the
            // arrow and button setup below are skipped, but the close-button lock and both event
            // waits still run.
            var slotWidget = slotsWidget.GetSlotWidgets().FirstOrDefault(x => x.chestType == "tutorial4");

            if (slotWidget != null)
            {
                slotWidget.isInteractable = true;
                ZNewGlob<ZUiTutorialArrow>.instance.Show(slotWidget.GetComponent<RectTransform>(), -20);
                // Holds until the player taps the slot and the chest action popup opens, because
                // the popup's buttons are pointed at next.
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestActionPopup) == false);

                ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
                ZNewGlob<ZUiTutorialArrow>.instance.Show(chestActionPopupController.startUnlockButton.GetComponent<RectTransform>(), 40);

                chestActionPopupController.startUnlockButton.interactable = true;
            }
            // Locked so the popup cannot be dismissed before unlocking completes; it is unlocked
            // again after the completed event arrives.
            chestActionPopupController.closeButton.interactable = false;

            // Blocks until the profile reports that unlocking has started. The job is kept in
            // _executingJobs only while it is being awaited.
            var jobWaitEventChestUnlockingStarted = new ZJobWaitEvent<ZProfileEventChestUnlockingStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitEventChestUnlockingStarted);
            yield return ScheduleAndWaitJob(jobWaitEventChestUnlockingStarted);
            _executingJobs.Remove(jobWaitEventChestUnlockingStarted);

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_19");

            // Negative offset, unlike the 40 used for the start button.
            ZNewGlob<ZUiTutorialArrow>.instance.Show(chestActionPopupController.completeUnlockButton.GetComponent<RectTransform>(), -40);
            chestActionPopupController.completeUnlockButton.interactable = true;

            var jobWaitEventChestUnlockingCompleted = new ZJobWaitEvent<ZProfileEventChestUnlockingCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitEventChestUnlockingCompleted);
            yield return ScheduleAndWaitJob(jobWaitEventChestUnlockingCompleted);
            _executingJobs.Remove(jobWaitEventChestUnlockingCompleted);

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            chestActionPopupController.closeButton.interactable = true;

            // Two waits in a row: first until the reward popup appears, then until the player
            // closes it, so the step ends only after the rewards are dismissed.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup) == false);
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup) == true);

        }



        /// <summary>
        /// Attached to chestReciveAnimationFinishHandler only during CoWaitChest's wait, and it
        /// releases that wait.
        /// </summary>
        private void OnChestGenerated()
        {
            _chestGenerated = true;
        }
    }
}
