/*
 * Runs a tutorial step that walks the player through opening a tutorial chest from the lobby.
 * CoExecute first locks most lobby controls and then runs two coroutines in order. CoWaitChest
 * waits, when needed, until a chest-received animation sets _chestGenerated, and then plays a
 * dialog. CoOpenChest then uses tooltips and an arrow to steer the player through the chest action
 * popup's start-unlock and complete-unlock buttons, then waits for the reward popup to open and
 * close. Each awaited job is held in _executingJobs only while it runs.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Tutorial.Common;

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep(index = 13)]
    public class ZJobTutorialStep13 : ZJobBaseTutorialStep
    {
        #region Private variables

        /// <summary>
        /// Set only by OnChestGenerated and polled by CoWaitChest, which resets it to false before
        /// it subscribes.
        /// </summary>
        private bool _chestGenerated;

        #endregion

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
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        public ZUiChestActionPopupController chestActionPopupController
        {
            get
            {
                return GetPopupController<ZUiChestActionPopupController>(ZUiPopupKey.chestActionPopup);
            }
        }

        #region Private and protected methods

        protected override IEnumerator CoExecute()
        {
            // The lock-down has to run before the waits, so the player cannot leave the lobby flow
            // while the chest is still arriving.
            DisableWidgets();
            yield return CoWaitChest();
            yield return CoOpenChest();
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            // Detaches the handler that an interrupted CoWaitChest may have left subscribed, so it
            // cannot set _chestGenerated after the step is restored.
            lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= OnChestGenerated;
            base.DoForceFetch(ans, ref restoringJob);
        }

        #endregion

        private void DisableWidgets()
        {
            foreach (ZUiInteractableWidget widget in lobbyScreenController.GetWidgets())
            {
                // Every lobby widget starts visible but inert; the lines below then pick out the
                // few that are hidden outright.
                widget.isVisible = true;
                widget.isInteractable = false;
            }
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;

            // The PvE map keeps its raid and back buttons usable even while the lobby is locked.
            pveMapScreenController.raidButton.isInteractable = true;
            pveMapScreenController.backButton.interactable = true;
            Array.ForEach(pveMapScreenController.GetLevelWidgets().ToArray(), x =>
            {
                // Only levels with 0 to 2 stars stay playable. A level with 2 stars is enabled,
                // while one with 3 stars, or with a negative count, is disabled.
                if (x.starsCount >= 0 && x.starsCount < 3)
                {
                    x.isInteractable = true;
                }
                else
                {
                    x.isInteractable = false;
                }
            });

            var chestMachineWidget = lobbyScreenController.chestMashineLobbyWidget;
            chestMachineWidget.isInteractable = false;
            // Each chest slot is locked here, and CoOpenChest later re-enables only the slot that
            // holds the tutorial chest.
            Array.ForEach(chestMachineWidget.GetSlotWidgets().ToArray(), slot => slot.isInteractable = false);
        }

        private IEnumerator CoWaitChest()
        {
            if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
            {
                ZUiManager.instance.ShowScreen("lobby_screen");
                // Waits one frame so that the screen has been shown before the popups are hidden
                // and the widgets are used.
                yield return null;
            }
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);
            var putChestEvents = ZChestManager.instance.eventHolder.Get<ZProfileEventChestPutToSlot>();
            // Holds the index of the first non-empty slot whose chest type is "tutorial3", or -1
            // when no slot has one.
            var chestLockedCount = ZChestManager.instance.profileData.slots.ToList().FindIndex(x => x != null && x.state != ZProfileDataChestSlot.State.Empty && x.chestType == "tutorial3");
            // The wait happens when no slot holds that chest yet, or when put-to-slot events are
            // still pending. Otherwise the chest is already in place and the step moves straight
            // on.
            if (chestLockedCount < 0 || putChestEvents.Count > 0)
            {
                lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler += OnChestGenerated;
                _chestGenerated = false;
                // WaitWhile checks the flag once per frame until the chest-receive animation
                // handler fires.
                yield return new WaitWhile(() => !_chestGenerated);
                lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= OnChestGenerated;
            }
            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_25");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
        }

        private IEnumerator CoOpenChest()
        {
            yield return new WaitForSeconds(1f);
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_18");
            var widget = lobbyScreenController.chestMashineLobbyWidget;
            widget.isInteractable = true;
            // When no slot holds a "tutorial3" chest, the arrow and the start-unlock button are
            // skipped. The close button is still locked and the step still waits for the unlock to
            // start.
            var w = widget.GetSlotWidgets().FirstOrDefault(x => x.chestType == "tutorial3");
            if (w != null)
            {
                w.isInteractable = true;

                ZUiTutorialArrow.instance.Show(w.GetComponent<RectTransform>(), -20);
                // The popup opens when the player taps the highlighted slot, and the arrow then
                // moves to the start-unlock button.
                yield return new WaitWhile(() => !ZUiManager.instance.IsPopupShown(ZUiPopupKey.chestActionPopup));
                ZUiTutorialArrow.instance.TryHide();
                ZUiTutorialArrow.instance.Show(chestActionPopupController.startUnlockButton.GetComponent<RectTransform>(), 40);
                chestActionPopupController.startUnlockButton.interactable = true;
            }
            // With the close button locked, the player cannot dismiss the popup before both unlock
            // events have arrived.
            chestActionPopupController.closeButton.interactable = false;

            // Waits on the "appLogic" event bus until a chest unlock starts. The next job does the
            // same for the unlock completing.
            var jobWaitUnlockStarted = new ZJobWaitEvent<ZProfileEventChestUnlockingStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitUnlockStarted);
            yield return ScheduleAndWaitJob(jobWaitUnlockStarted);
            _executingJobs.Remove(jobWaitUnlockStarted);
            ZUiTutorialArrow.instance.TryHide();
            // The first tooltip is hidden before the second one is shown, so only one tutorial
            // tooltip is on screen at a time.
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_19");
            ZUiTutorialArrow.instance.Show(chestActionPopupController.completeUnlockButton.GetComponent<RectTransform>(), -40);
            chestActionPopupController.completeUnlockButton.interactable = true;

            var jobWaitUnlockCompleted = new ZJobWaitEvent<ZProfileEventChestUnlockingCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitUnlockCompleted);
            yield return ScheduleAndWaitJob(jobWaitUnlockCompleted);
            _executingJobs.Remove(jobWaitUnlockCompleted);
            ZUiTutorialArrow.instance.TryHide();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

            chestActionPopupController.closeButton.interactable = true;
            // Waits first for the reward popup to appear and then for it to close, so the step
            // ends only after the player has dismissed the reward.
            yield return new WaitWhile(() => !ZUiManager.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup));
            yield return new WaitWhile(() => ZUiManager.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup));
        }

        private void OnChestGenerated()
        {
            _chestGenerated = true;
        }
    }
}
