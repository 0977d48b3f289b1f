/*
 * Runs a tutorial step that carries the player from the lobby through a revenge game, the result
 * screen and the ritual screen. CoExecute runs four stages in order: CoRetriveStone guides the
 * player from the defence widget to a revenge button and waits for "game_started", and
 * CoWaitGameFinished shows in-game tooltips, installs the hero view's finish callbacks and stores
 * the game-finished event. CoShowResult then waits for the stolen effect, shows a dialog and
 * points at OK. CoContinueRitual guides an orb swap into the slot named by the first defence
 * result, then a ritual start and leaving the screen. The "ritual_screen_is_ready" subscription
 * opened in CoShowResult is closed in CoContinueRitual or in DoForceFetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Tutorial.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Common;
using FenriNo.Common.Jobs;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Gameplay.Job;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;
using FenriNo.Settings.Gameplay;
using FenriNo.Gameplay.Common.Settings.Ext;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client
{
    [ZAttTutorialStep(index = 6)]
    public class ZJobTutorialStep7 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Filled from the game-finished wait job's answer in CoWaitGameFinished and read there to
        /// build the result screen's spin job.
        /// </summary>
        private ZGpEventGameFinished _eventGameFinished;

        public ZUiLobbyScreenController lobbyScreenController =>
            GetScreenController<ZUiLobbyScreenController>("lobby_screen");

        public ZUiRitualScreenController ritualScreenController =>
            GetScreenController<ZUiRitualScreenController>("ritual_screen");


        public ZUiLobbyHudFrameController lobbyHudFrameController =>
            GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame);


        public ZUiGameplayHudFrameController gameplayHudFrameController =>
            GetFrameController<ZUiGameplayHudFrameController>(ZUiFrameKey.gameHudFrame);


        public ZUiResultScreenController resultScreenController =>
            GetScreenController<ZUiResultScreenController>("result_screen");


        public ZUiDefenceLobbyWidget defenceLobbyWidget =>
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>();

        public ZUiDefencePopupController defencePopupController =>
            GetPopupController<ZUiDefencePopupController>("defence_results_popup");

        /// <summary>
        /// Each stage must complete before the next starts; CoShowResult leaves a subscription open
        /// that CoContinueRitual relies on.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

            yield return CoRetriveStone();

            yield return CoWaitGameFinished();

            yield return CoShowResult();

            yield return CoContinueRitual();
        }

        /// <summary>
        /// The ritual-ready handler is subscribed only between CoShowResult and CoContinueRitual,
        /// so it is removed with the Try form, since the subscription may not exist when the step
        /// is forced.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            ZObjectExtEvent.TryUnsubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);

            base.DoForceFetch(ans, ref restoringJob);
        }

        private void DisableWidgets()
        {
            // Same lock-down as the lobby step: all widgets visible but inert, then specific ones
            // hidden. The hides must follow the loop.
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;

            lobbyScreenController.GetWidget<AppLogic.Offer.Client.Ui.ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<Menu.Widgets.Lobby.ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;
        }

        private IEnumerator CoRetriveStone()
        {

            // If the lobby screen had to be shown, one frame passes before the popups are hidden.
            if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
                yield return null;
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_14");

            // The dialog job sits in _executingJobs only while it is awaited. The same add, await,
            // remove pattern wraps every awaited job in this class.
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // The defence widget hidden by DisableWidgets is brought back as the control the arrow
            // points at. The popup's close button and every revenge button are disabled first, so
            // the player cannot leave or start a revenge before being guided.
            defenceLobbyWidget.isVisible = true;
            defenceLobbyWidget.isInteractable = true;

            defencePopupController.closeButton.interactable = false;

            foreach (var widget in defencePopupController.GetWidgets())
            {
                widget.revengeButton.interactable = false;
            }

            yield return new WaitForSeconds(0.5f);

            ZNewGlob<ZUiTutorialArrow>.instance.Show(((Component) defenceLobbyWidget).GetComponent<RectTransform>(), 150);

            // The negated WaitWhile waits until the defence results popup is shown. After that,
            // the arrow is removed and the gameplay HUD back button is hidden.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("defence_results_popup"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            ((Component) gameplayHudFrameController.backButton).gameObject.SetActive(false);

            yield return new WaitForSeconds(0.2f);

            // Only the first result widget's revenge button is enabled and pointed at. With no
            // widgets, this guidance is skipped and the close button is re-enabled straight away.
            var widget_ = defencePopupController.GetWidgets().FirstOrDefault();


            if (widget_ != null)
            {
                widget_.revengeButton.interactable = true;

                ZNewGlob<ZUiTutorialArrow>.instance.Show(((Component) widget_.revengeButton).GetComponent<RectTransform>(), 150);

                // Waits until the popup is no longer shown. The close button is still disabled
                // here, and the revenge button is the only popup control this step has enabled.
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("defence_results_popup"));

                ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            }

            defencePopupController.closeButton.interactable = true;

            // The lambda captures the local flag. Keeping the delegate in a variable lets the same
            // instance be unsubscribed once "game_started" has fired.
            var gameStarted = false;
            ZEventEntry.EventDelegate gameStartedDelegate = (a) => { gameStarted = true; };

            ZObjectExtEvent.SubscribeEvent(this, "game_started", gameStartedDelegate);
            yield return new WaitWhile(() => !gameStarted);
            ZObjectExtEvent.UnsubscribeEvent(this, "game_started", gameStartedDelegate);
        }

        private IEnumerator CoWaitGameFinished()
        {
            // tooltip_9 stays up until the hero takes damage or a monster is destroyed, whichever
            // comes first, or until the game ends.
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_9");

            var jobWaitHeroDamageEvent =
                new ZJobWaitEvent<ZGpEventHeroDamageGot>(ZEventBus.GetBus("gameplay"));

            // Both side waits are scheduled without being awaited and share one handler that hides
            // the tooltip, so whichever event arrives first clears it.
            _executingJobs.Add(jobWaitHeroDamageEvent);
            jobWaitHeroDamageEvent.Schedule();
            Action<ZIJob> eventFetchedHandler = job => { ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup); };
            jobWaitHeroDamageEvent.eventFetch += eventFetchedHandler;

            var jobWaitMonsterDestroyed =
                new ZJobWaitEvent<ZGpEventMonsterDestroyed>(ZEventBus.GetBus("gameplay"));

            _executingJobs.Add(jobWaitMonsterDestroyed);
            jobWaitMonsterDestroyed.Schedule();
            jobWaitMonsterDestroyed.eventFetch += eventFetchedHandler;


            // The hero view controller is handed both finish callbacks. Each clears its own slot
            // when it runs, so it acts only once after being installed.
            ZHeroViewController.current.beforeFinishAction = CoShowUnsuccessfulResult;
            ZHeroViewController.current.finishAction = CoShowResult;

            var jobWaitEventGameFinished =
                new ZJobWaitEvent<ZGpEventGameFinished>(ZEventBus.GetBus("gameplay"));

            _executingJobs.Add(jobWaitEventGameFinished);

            yield return ScheduleAndWaitJob(jobWaitEventGameFinished);

            _executingJobs.Remove(jobWaitEventGameFinished);

            _executingJobs.Remove(jobWaitHeroDamageEvent);
            _executingJobs.Remove(jobWaitMonsterDestroyed);

            jobWaitHeroDamageEvent.eventFetch -= eventFetchedHandler;
            jobWaitMonsterDestroyed.eventFetch -= eventFetchedHandler;

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

            // The side waits are already out of _executingJobs and detached from the handler. Any
            // still executing, for example when no monster was destroyed, are force-fetched here.
            if (jobWaitHeroDamageEvent.isExecuting)
            {
                jobWaitHeroDamageEvent.ForceFetch(false);
            }

            if (jobWaitMonsterDestroyed.isExecuting)
            {
                jobWaitMonsterDestroyed.ForceFetch(false);
            }

            _eventGameFinished = jobWaitEventGameFinished.ans.message;

            // Waits until the result screen is shown, then gives it a spin job built from the
            // stored event's mode type, orb probability and orb value.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("result_screen"));

            resultScreenController.jobSpin = new ZJobSpin(_eventGameFinished.gameplayModeSettings.type,
                _eventGameFinished.orbProbability, _eventGameFinished.GetOrbValue(), true);
        }

        /// <summary>
        /// Clears its own callback slot first. After a failed game it disables the activity manager
        /// and waits for the failure dialog; after a successful one it returns at once.
        /// </summary>
        private IEnumerator CoShowUnsuccessfulResult(ZGpEventGameFinished message)
        {
            ZHeroViewController.current.beforeFinishAction = null;

            if (!message.isSuccessful)
            {
                ZNewGlob<ZActivityManager>.instance.Disable();

                var jobShowTutorialDialog = new ZJobShowDialog("dialog_failure");

                _executingJobs.Add(jobShowTutorialDialog);
                yield return ScheduleAndWaitJob(jobShowTutorialDialog);
                _executingJobs.Remove(jobShowTutorialDialog);
            }
        }

        /// <summary>
        /// Clears finishAction and waits one frame. After a failed game it logs out. Otherwise it
        /// opens the result screen with the mode settings and the event under the keys "mode" and
        /// "result", then hides the loading popup.
        /// </summary>
        private IEnumerator CoShowResult(ZGpEventGameFinished message, ZGameplayModeSettings settings)
        {
            ZHeroViewController.current.finishAction = null;

            yield return null;

            if (!message.isSuccessful)
            {
                ZNewGlob<ZActivityManager>.instance.Logout();
            }
            else
            {
                var parameters = new Dictionary<string, object>()
                {
                    {"mode", settings},
                    {"result", message}
                };

                ZNewGlob<ZUiManager>.instance.ShowScreen("result_screen", parameters);
                ZNewGlob<ZUiManager>.instance.HidePopup(ZUiPopupKey.loadingPopup);
            }
        }

        /// <summary>
        /// Restores the gameplay HUD back button hidden in CoRetriveStone, then waits for the
        /// "stolen_effect_finished" event and half a second before the dialog.
        /// </summary>
        private IEnumerator CoShowResult()
        {
            ((Component) gameplayHudFrameController.backButton).gameObject.SetActive(true);

            var stolenEffectFinished = false;
            ZEventEntry.EventDelegate stolenEffectFinishedDelegate =
                (a) => { stolenEffectFinished = true; };

            ZObjectExtEvent.SubscribeEvent(this, "stolen_effect_finished", stolenEffectFinishedDelegate);
            yield return new WaitWhile(() => !stolenEffectFinished);
            ZObjectExtEvent.TryUnsubscribeEvent(this, "stolen_effect_finished", stolenEffectFinishedDelegate);

            yield return new WaitForSeconds(0.5f);



            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_dialog_15");

            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            ZNewGlob<ZUiTutorialArrow>.instance.Show(((Component) resultScreenController.okButton).GetComponent<RectTransform>(), 0);

            // The flag is reset and the handler subscribed while the result screen is still up,
            // before OK is pressed, so a readiness event raised as the ritual screen opens is not
            // missed. CoContinueRitual waits on the flag and removes the handler.
            _ritualScreenIsReady = false;
            ZObjectExtEvent.SubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);

            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("result_screen"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
        }

        /// <summary>
        /// Written only by OnRitualScreenIsReady and reset in CoShowResult.
        /// </summary>
        bool _ritualScreenIsReady;
        private void OnRitualScreenIsReady(ZEventContext eventContext)
        {
            _ritualScreenIsReady = true;
        }

        private IEnumerator CoContinueRitual()
        {
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("ritual_screen"));



            // Every inventory and totem slot, and every ritual button except start, is locked
            // before the guidance begins.
            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.inventorySlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
            }

            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.totemSlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
            }

            ritualScreenController.completeButton.interactable = false;
            ritualScreenController.leaguesButton.interactable = false;
            ritualScreenController.backButton.interactable = false;
            ritualScreenController.startButton.interactable = true;

            // The swap source is the first inventory slot holding a positive orb value. The target
            // is the orb slot of the first defence result, so at least one defence result must
            // exist here.
            var fromSlotIndex = ZNewGlob<ZRitualManager>.instance.inventorySlotIds.Find(x =>
                ZNewGlob<ZRitualManager>.instance.GetSlot(x).orbValue > 0);
            var fromSlotWidget = ritualScreenController.GetSlotWidget(fromSlotIndex);


            var toSlotIndex = ZNewGlob<ZDefenceManager>.instance.GetDefenceResults()[0].orbSlotId;
            var toSlotWidget = ritualScreenController.GetSlotWidget(toSlotIndex);

            // The two slots are unlocked only once the ritual screen has announced it is ready.
            yield return new WaitWhile(() => !_ritualScreenIsReady);
            ZObjectExtEvent.TryUnsubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);

            fromSlotWidget.isInteractable = true;
            toSlotWidget.isInteractable = true;

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_10");
            ZUiSwipeTooltip.instance.Show(fromSlotWidget.GetComponent<RectTransform>().position,
                toSlotWidget.GetComponent<RectTransform>().position);

            var orbWasSet = false;

            // Each pass waits for one orbs-swapped event on the "appLogic" bus with a fresh job
            // and exits only when the swap lands on the target slot. With target slot id 7, a swap
            // into slot 3 loops again and a swap into slot 7 ends the loop.
            while (!orbWasSet)
            {
                var jobWaitEvent =
                    new ZJobWaitEvent<AppLogic.Ritual.Common.Profile.ZProfileEventOrbsSwapped>(
                        ZEventBus.GetBus("appLogic"));

                _executingJobs.Add(jobWaitEvent);
                yield return ScheduleAndWaitJob(jobWaitEvent);
                _executingJobs.Remove(jobWaitEvent);

                if (toSlotWidget.slotId == jobWaitEvent.ans.message.toSlotIndex)
                {
                    orbWasSet = true;
                }
            }

            ZUiSwipeTooltip.instance.Hide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

            // After the correct swap all slots are locked again, leaving the start button as the
            // ritual control this step keeps enabled.
            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.inventorySlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
            }

            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.totemSlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
            }

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_11");
            ZNewGlob<ZUiTutorialArrow>.instance.Show(ritualScreenController.startButton.GetComponent<RectTransform>(), 30);

            var jobWaitContinueRitual =
                new ZJobWaitEvent<AppLogic.Ritual.Common.Profile.ZProfileEventRitualStateChanged>(
                    ZEventBus.GetBus("appLogic"));

            _executingJobs.Add(jobWaitContinueRitual);
            // Any ritual state change event ends this wait; its content is not checked.
            yield return ScheduleAndWaitJob(jobWaitContinueRitual);
            _executingJobs.Remove(jobWaitContinueRitual);

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            // Finally the back button is enabled and pointed at; the step ends once the ritual
            // screen is no longer shown.
            ritualScreenController.backButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(ritualScreenController.backButton.GetComponent<RectTransform>(), -30);

            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("ritual_screen"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
        }
    }
}
