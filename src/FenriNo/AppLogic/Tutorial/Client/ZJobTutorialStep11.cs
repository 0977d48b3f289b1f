/*
 * Runs a scripted tutorial across the lobby and ritual screens as one coroutine. CoExecute calls
 * six phases in a fixed order, and each phase waits on something before unlocking the next
 * control: a screen or popup appearing or closing, a dialog job finishing, or a message on the
 * "appLogic" event bus. Lobby controls are locked at the start and then re-enabled one at a time,
 * with the tutorial arrow pointing at the control currently unlocked. Each awaited job sits in
 * _executingJobs only while it runs. The merge phase polls _mergeFinished, which is set by an
 * object-event handler, and DoForceFetch removes that subscription before calling the base class.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client
{
    [ZAttTutorialStep(index = 9)]
    public class ZJobTutorialStep11 : ZJobBaseTutorialStep
    {
        #region Properties

        /// <summary>
        /// Expression-bodied properties run their lookup by key on every access, so this class
        /// keeps no controller reference of its own.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController =>
            GetScreenController<ZUiLobbyScreenController>("lobby_screen");

        public ZUiLobbyHudFrameController lobbyHudFrameController =>
            GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);

        /// <summary>
        /// Both widgets are fetched through lobbyScreenController, so the lobby screen controller
        /// must resolve whenever they are used.
        /// </summary>
        public ZUiMissionLobbyWidget missionLobbyWidget => lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>();

        public ZUiRitualLobbyWidget ritualLobbyWidget => lobbyScreenController.GetWidget<ZUiRitualLobbyWidget>();

        public ZUiMissionsPopupController missionsPopupController =>
            GetPopupController<ZUiMissionsPopupController>("missions_popup");

        public ZUiRitualScreenController ritualScreenController =>
            GetScreenController<ZUiRitualScreenController>("ritual_screen");

        #endregion

        #region Fields

        /// <summary>
        /// Starts false, and only OnMergeFinished ever sets it, to true; CoMergeFinishDialog polls
        /// it once per frame.
        /// </summary>
        private bool _mergeFinished;

        #endregion

        #region Methods

        /// <summary>
        /// The phases depend on this order: the mission phase enables ritualLobbyWidget, which is
        /// the way into the ritual screen, and the merge dialog enables backButton, which
        /// CoBackToLobby then points at.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();
            yield return CoShowNextMission();
            yield return CoOpenRitualScreen();
            yield return CoSpeedUpMerge();
            yield return CoMergeFinishDialog();
            yield return CoBackToLobby();
            yield return CoShowCompletedMission();
        }

        /// <summary>
        /// The merge subscription only exists while CoMergeFinishDialog is waiting, so the Try form
        /// is used in case a forced restore interrupts the step at any other point.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            ZObjectExtEvent.TryUnsubscribeEvent(this, "orb_merge_finished", OnMergeFinished);
            base.DoForceFetch(ans, ref restoringJob);
        }

        /// <summary>
        /// The loop makes every lobby widget visible but inert, so missionLobbyWidget and the offer
        /// widget have to be hidden after it or the loop would show them again.
        /// </summary>
        private void DisableWidgets()
        {
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            // Kept hidden until CoShowNextMission reveals it together with the arrow.
            missionLobbyWidget.isVisible = false;

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }

        private IEnumerator CoShowNextMission()
        {
            // If the lobby has to be opened here, waiting one frame lets the screen come up before
            // the loading and splash popups are hidden.
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", null);
                yield return null;
            }

            // с этого момента экран точно должен быть открыт
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return new WaitForSeconds(0.5f);

            // Each dialog follows the same pattern: add the job to _executingJobs, wait for it,
            // then remove it.
            var jobTutorialMessage = new ZJobShowDialog("tutorial_dialog_21");
            _executingJobs.Add(jobTutorialMessage);
            yield return ScheduleAndWaitJob(jobTutorialMessage);
            _executingJobs.Remove(jobTutorialMessage);

            ZNewGlob<ZUiTutorialArrow>.instance.Show(missionLobbyWidget.GetComponent<RectTransform>(), 120);
            missionLobbyWidget.isVisible = true;
            missionLobbyWidget.isInteractable = true;

            // WaitWhile with a negated condition waits until the missions popup is shown, that is,
            // until the player taps the highlighted widget.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            // The popup and all its entries stay locked while dialog 22 plays, and afterwards only
            // the first entry is unlocked.
            missionsPopupController.isInteractable = false;
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = false);

            jobTutorialMessage = new ZJobShowDialog("tutorial_dialog_22");
            _executingJobs.Add(jobTutorialMessage);
            yield return ScheduleAndWaitJob(jobTutorialMessage);
            _executingJobs.Remove(jobTutorialMessage);

            var firstWidget = missionsPopupController.GetWidget(0);
            firstWidget.isInteractable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(firstWidget.helpButton.GetComponent<RectTransform>(), 120);

            // Continues once the missions popup closes, however it was closed.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            // Unlocks the popup again for later use and enables ritualLobbyWidget, which the next
            // phase relies on to reach the ritual screen.
            missionsPopupController.isInteractable = true;
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = true);

            ritualLobbyWidget.isInteractable = true;
        }

        private IEnumerator CoOpenRitualScreen()
        {
            // Only waits; the player opens the ritual screen through the widget enabled at the end
            // of CoShowNextMission.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("ritual_screen"));
        }

        private IEnumerator CoSpeedUpMerge()
        {
            // Locks every inventory and totem slot and the navigation buttons, so that after
            // dialog 23 only completeButton is re-enabled.
            foreach (var id in ZNewGlob<ZRitualManager>.instance.inventorySlotIds)
            {
                ritualScreenController.GetSlotWidget(id).isInteractable = false;
            }

            foreach (var id in ZNewGlob<ZRitualManager>.instance.totemSlotIds)
            {
                ritualScreenController.GetSlotWidget(id).isInteractable = false;
            }

            ritualScreenController.backButton.interactable = false;
            ritualScreenController.leaguesButton.interactable = false;
            ritualScreenController.completeButton.interactable = false;

            yield return new WaitForSeconds(0.5f);

            var jobTutorialMessage = new ZJobShowDialog("tutorial_dialog_23");
            _executingJobs.Add(jobTutorialMessage);
            yield return ScheduleAndWaitJob(jobTutorialMessage);
            _executingJobs.Remove(jobTutorialMessage);

            ritualScreenController.completeButton.interactable = true;
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_23");
            ZNewGlob<ZUiTutorialArrow>.instance.Show(ritualScreenController.completeButton.GetComponent<RectTransform>(),
                -120);

            ritualScreenController.backButton.interactable = false;
            ritualScreenController.leaguesButton.interactable = false;

            // The first ZProfileEventRitualCompleted on the "appLogic" bus ends the wait; unlike
            // the mission loop below, its contents are not checked.
            var jobWaitEvent = new ZJobWaitEvent<ZProfileEventRitualCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitEvent);
            yield return ScheduleAndWaitJob(jobWaitEvent);
            _executingJobs.Remove(jobWaitEvent);

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

            // Two waits in a row: first until "ritual_popup" appears, then until it closes again.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("ritual_popup"));
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("ritual_popup"));
        }

        private IEnumerator CoMergeFinishDialog()
        {
            // The subscription is made before polling begins, so a merge that finishes during the
            // wait sets the flag.
            ZObjectExtEvent.SubscribeEvent(this, "orb_merge_finished", OnMergeFinished);

            yield return new WaitWhile(() => !_mergeFinished);

            // Unsubscribing right away means later "orb_merge_finished" events no longer reach
            // this step.
            ZObjectExtEvent.TryUnsubscribeEvent(this, "orb_merge_finished", OnMergeFinished);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_24");

            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // Unlocked here so the player can follow the arrow that CoBackToLobby shows on it.
            ritualScreenController.backButton.interactable = true;
        }

        private IEnumerator CoBackToLobby()
        {
            ZNewGlob<ZUiTutorialArrow>.instance.Show(ritualScreenController.backButton.GetComponent<RectTransform>(),
                -30);

            // Continues once the ritual screen stops being shown, which happens when the player
            // presses back.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("ritual_screen"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            // Now that the player has left, the slots and all four ritual buttons, startButton
            // included, are restored so the screen is fully usable next time.
            foreach (var id in ZNewGlob<ZRitualManager>.instance.inventorySlotIds)
            {
                ritualScreenController.GetSlotWidget(id).isInteractable = true;
            }

            foreach (var id in ZNewGlob<ZRitualManager>.instance.totemSlotIds)
            {
                ritualScreenController.GetSlotWidget(id).isInteractable = true;
            }

            ritualScreenController.backButton.interactable = true;
            ritualScreenController.leaguesButton.interactable = true;
            ritualScreenController.completeButton.interactable = true;
            ritualScreenController.startButton.interactable = true;
        }

        /// <summary>
        /// A second visit to the missions popup, this time pointing the arrow at the claim button
        /// of the first entry.
        /// </summary>
        private IEnumerator CoShowCompletedMission()
        {
            yield return new WaitForSeconds(0.5f);

            ZNewGlob<ZUiTutorialArrow>.instance.Show(missionLobbyWidget.GetComponent<RectTransform>(), 120);
            missionLobbyWidget.isVisible = true;
            missionLobbyWidget.isInteractable = true;

            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            missionsPopupController.isInteractable = false;
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = false);

            var firstWidget = missionsPopupController.GetWidget(0);
            firstWidget.isInteractable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(firstWidget.claimButton.GetComponent<RectTransform>(), 120);

            ZProfileEventMissionCompleted myEvent;

            // A new wait job is scheduled on each pass until the completed missionId matches the
            // first entry's settings.id; a completion event for any other mission just starts
            // another pass.
            do
            {
                var jobWaitMissionCompleteEvent =
                    new ZJobWaitEvent<ZProfileEventMissionCompleted>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitMissionCompleteEvent);
                yield return ScheduleAndWaitJob(jobWaitMissionCompleteEvent);
                _executingJobs.Remove(jobWaitMissionCompleteEvent);

                myEvent = jobWaitMissionCompleteEvent.ans.message;
            } while (myEvent.missionId != firstWidget.settings.id);

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            // After the claim, every popup entry is locked again, then there is a one-second pause
            // before the final dialog.
            Array.ForEach(missionsPopupController.GetWidgets().ToArray(), x => x.isInteractable = false);

            yield return new WaitForSeconds(1.0f);

            var jobTutorialMessage = new ZJobShowDialog("tutorial_dialog_25");
            _executingJobs.Add(jobTutorialMessage);
            yield return ScheduleAndWaitJob(jobTutorialMessage);
            _executingJobs.Remove(jobTutorialMessage);
        }

        /// <summary>
        /// The event context is ignored; receiving the event is enough to end the wait in
        /// CoMergeFinishDialog.
        /// </summary>
        private void OnMergeFinished(ZEventContext eventContext)
        {
            _mergeFinished = true;
        }

        #endregion
    }
}
