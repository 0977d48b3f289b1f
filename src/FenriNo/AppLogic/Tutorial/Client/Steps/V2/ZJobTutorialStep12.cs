/*
 * Runs one tutorial step as a coroutine. It locks the lobby, leads the player through the defence
 * results popup into a revenge game and waits for that game to end. It then guides two orb moves
 * and a ritual completion on the ritual screen before unlocking that screen again. CoExecute runs
 * the stages strictly in order, and each stage waits on UI manager state, named object events, or
 * ZJobWaitEvent jobs on the "gameplay" and "appLogic" buses. Jobs are kept in _executingJobs while
 * they run. The three fields carry results and event flags from handlers and earlier stages into
 * later ones.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Defence.Common;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.Jobs;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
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

namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep(index = 12)]
    public class ZJobTutorialStep12 : ZJobBaseTutorialStep
    {
        /// <summary>
        /// Filled by CoWaitGameFinished from the answer of the game-finished wait job; its mode
        /// type, orb probability and rewards seed the result screen's ZJobSpin.
        /// </summary>
        private ZGpEventGameFinished _eventGameFinished;

        /// <summary>
        /// Set only by OnRitualScreenIsReady. CoShowResult() resets it to false just before
        /// subscribing, so a true value left from an earlier run cannot let CoContinueRitual pass
        /// its wait early.
        /// </summary>
        private bool _ritualScreenIsReady;
        /// <summary>
        /// Set only by OnMergeFinished; CoSpeedUpMerge resets it before waiting on the ritual popup
        /// and polls it after subscribing to "orb_merge_finished".
        /// </summary>
        private bool _mergeFinished;

        /// <summary>
        /// Each controller property performs a fresh lookup on every access rather than caching a
        /// reference.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiRitualScreenController ritualScreenController
        {
            get { return GetScreenController<ZUiRitualScreenController>("ritual_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        public ZUiGameplayHudFrameController gameplayHudFrameController
        {
            get { return GetFrameController<ZUiGameplayHudFrameController>(ZUiFrameKey.gameHudFrame); }
        }

        public ZUiResultScreenController resultScreenController
        {
            get { return GetScreenController<ZUiResultScreenController>("result_screen"); }
        }
        /// <summary>
        /// Goes through lobbyScreenController, so every access performs two lookups.
        /// </summary>
        public ZUiDefenceLobbyWidget defenceLobbyWidget
        {
            get { return lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>(); }
        }

        public ZUiDefencePopupController defencePopupController
        {
            get { return GetPopupController<ZUiDefencePopupController>("defence_results_popup"); }
        }

        /// <summary>
        /// Each stage starts on the screen the previous one leaves behind: lobby, gameplay, result
        /// screen, then ritual screen. Reordering the calls would leave a stage waiting for a
        /// screen that is not coming.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            // Runs synchronously before the first yield, so the lobby is locked before any dialog
            // or arrow appears.
            DisableWidgets();
            yield return CoRetriveStone();
            yield return CoWaitGameFinished();
            yield return CoShowResult();
            yield return CoContinueRitual();
            yield return CoSpeedUpMerge();
            yield return CoPutOrbToSword();
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            // CoShowResult() subscribes this handler, and only CoContinueRitual removes it. A
            // force fetch between those two points would otherwise leave the handler attached. The
            // Try variant is used because the subscription may already be gone.
            ZObjectExtEvent.TryUnsubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);
            base.DoForceFetch(ans, ref restoringJob);
        }

        /// <summary>
        /// Every lobby widget is first made visible but not interactable. The specific hides below
        /// must come after that loop, because the loop sets isVisible to true on every widget,
        /// including the offer and defence widgets.
        /// </summary>
        private void DisableWidgets()
        {
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            lobbyScreenController.GetWidget<FenriNo.AppLogic.Offer.Client.Ui.ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;

            lobbyHudFrameController.gemsWidget.isInteractable = false;

            var chestMachineWidget = lobbyScreenController.chestMashineLobbyWidget;
            chestMachineWidget.isInteractable = false;
            // Each chest machine slot is also switched off individually; ToArray materialises the
            // slot sequence so Array.ForEach can walk it.
            Array.ForEach(chestMachineWidget.GetSlotWidgets().ToArray(), slot => slot.isInteractable = false);
        }

        private IEnumerator CoRetriveStone()
        {
            // If the lobby is not showing, it is shown and the coroutine yields one frame before
            // the loading and splash popups are hidden.
            if(!ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"))
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", null);
                yield return null;
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.loadingPopup, null);
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup, null);

            yield return new WaitForSeconds(0.5f);
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_22");
            // Every awaited job in this step follows the same pattern: it is added to
            // _executingJobs, awaited, and then removed.
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // The defence widget, hidden in DisableWidgets, is the only lobby widget the player
            // can now use.
            defenceLobbyWidget.isVisible = true;
            defenceLobbyWidget.isInteractable = true;

            // The popup's close button and every revenge button are locked before the popup opens,
            // so nothing in it responds until the arrow below points at a single revenge button.
            defencePopupController.closeButton.interactable = false;
            foreach (var widget in defencePopupController.GetWidgets())
            {
                widget.revengeButton.interactable = false;
            }

            yield return new WaitForSeconds(0.5f);
            ZNewGlob<ZUiTutorialArrow>.instance.Show(defenceLobbyWidget.GetComponent<RectTransform>(), 150f);
            // WaitWhile with a negated check waits until the defence results popup is shown.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("defence_results_popup"));

            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();

            // The gameplay HUD back button is hidden for the coming game; CoShowResult() turns it
            // back on.
            gameplayHudFrameController.backButton.gameObject.SetActive(false);

            yield return new WaitForSeconds(0.2f);
            // Only the first result widget gets an active revenge button; the rest stay locked.
            // With no widgets, the stage goes straight to waiting for "game_started" with no arrow
            // shown.
            var resultWidget = defencePopupController.GetWidgets().FirstOrDefault();

            if (resultWidget != null)
            {
                resultWidget.revengeButton.interactable = true;
                ZNewGlob<ZUiTutorialArrow>.instance.Show(resultWidget.revengeButton.GetComponent<RectTransform>(), 150f);
                // Waits for the popup to close, which is what happens once the revenge button is
                // used.
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("defence_results_popup"));
                ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            }

            defencePopupController.closeButton.interactable = true;

            // The lambda captures this local flag. The same delegate instance is kept so that the
            // exact subscription can be removed afterwards.
            bool gameStarted = false;
            ZEventEntry.EventDelegate gameStartedDelegate = a => { gameStarted = true; };
            ZObjectExtEvent.SubscribeEvent(this, "game_started", gameStartedDelegate);
            yield return new WaitWhile(() => !gameStarted);
            ZObjectExtEvent.UnsubscribeEvent(this, "game_started", gameStartedDelegate);

            yield break;
        }

        private IEnumerator CoWaitGameFinished()
        {
            // Tooltip_9 stays up until the hero takes damage or a monster is destroyed. Both wait
            // jobs are scheduled without being awaited, and both share one handler that hides the
            // tooltip.
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_9", null, false);
            var jobWaitHeroDamageEvent = new ZJobWaitEvent<ZGpEventHeroDamageGot>(ZEventBus.GetBus("gameplay"));
            _executingJobs.Add(jobWaitHeroDamageEvent);
            jobWaitHeroDamageEvent.Schedule(null);

            Action<ZIJob> eventFetchedHandler = job =>
            {
                ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);
            };
            jobWaitHeroDamageEvent.eventFetch += eventFetchedHandler;

            var jobWaitMonsterDestroyed = new ZJobWaitEvent<ZGpEventMonsterDestroyed>(ZEventBus.GetBus("gameplay"));
            _executingJobs.Add(jobWaitMonsterDestroyed);
            jobWaitMonsterDestroyed.Schedule(null);
            jobWaitMonsterDestroyed.eventFetch += eventFetchedHandler;

            // Hooks on the current hero view. beforeFinishAction gets the failure dialog
            // coroutine. finishAction binds to the two-parameter CoShowResult overload, chosen by
            // the delegate type. Each coroutine clears its own hook when it runs.
            ZHeroViewController.current.beforeFinishAction = CoShowUnsuccessfulResult;
            ZHeroViewController.current.finishAction = CoShowResult;
            var jobWaitEventGameFinished = new ZJobWaitEvent<ZGpEventGameFinished>(ZEventBus.GetBus("gameplay"));
            _executingJobs.Add(jobWaitEventGameFinished);
            // Only the game-finished job is awaited; the two side jobs keep running in parallel
            // until this point.
            yield return ScheduleAndWaitJob(jobWaitEventGameFinished);
            _executingJobs.Remove(jobWaitEventGameFinished);

            _executingJobs.Remove(jobWaitHeroDamageEvent);
            _executingJobs.Remove(jobWaitMonsterDestroyed);
            jobWaitHeroDamageEvent.eventFetch -= eventFetchedHandler;
            jobWaitMonsterDestroyed.eventFetch -= eventFetchedHandler;
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);

            // A side job is still executing if its event never arrived during the game, for
            // example when no monster was destroyed. It is force-fetched here so it does not stay
            // pending past this stage.
            if (jobWaitHeroDamageEvent.isExecuting)
            {
                jobWaitHeroDamageEvent.ForceFetch(false);
            }
            if (jobWaitMonsterDestroyed.isExecuting)
            {
                jobWaitMonsterDestroyed.ForceFetch(false);
            }

            _eventGameFinished = jobWaitEventGameFinished.ans.message;

            // The result screen is shown by the two-parameter CoShowResult on a successful game.
            // Only after it appears is its jobSpin replaced with one built from the stored game
            // result.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("result_screen"));
            resultScreenController.jobSpin = new ZJobSpin(
                _eventGameFinished.gameplayModeSettings.type,
                _eventGameFinished.orbProbability,
                _eventGameFinished.rewards,
                0,
                true);
        }

        private IEnumerator CoShowUnsuccessfulResult(ZGpEventGameFinished message)
        {
            // The hook is cleared first, so this coroutine runs at most once for each assignment.
            ZHeroViewController.current.beforeFinishAction = null;
            if(!message.isSuccessful)
            {
                // On a failed game, activity is disabled and the failure dialog is awaited before
                // the game's finish flow continues. A successful game does nothing here.
                ZNewGlob<ZActivityManager>.instance.Disable();
                var jobShowTutorialDialog = new ZJobShowDialog("dialog_failure");
                _executingJobs.Add(jobShowTutorialDialog);
                yield return ScheduleAndWaitJob(jobShowTutorialDialog);
                _executingJobs.Remove(jobShowTutorialDialog);
            }
        }

        private IEnumerator CoShowResult(ZGpEventGameFinished message, ZGameplayModeSettings settings)
        {
            // The hook is cleared, then the coroutine waits one frame before acting.
            ZHeroViewController.current.finishAction = null;

            yield return null;

            if(!message.isSuccessful)
            {
                // A failed game logs out. In that case the result screen never appears, and
                // CoWaitGameFinished does not get past its wait for "result_screen".
                ZNewGlob<ZActivityManager>.instance.Logout();
            }
            else
            {
                // The result screen receives the mode settings under "mode" and the finish event
                // under "result".
                var args = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"mode", settings},
                    {"result", message},
                };
                ZNewGlob<ZUiManager>.instance.ShowScreen("result_screen", args);
                ZNewGlob<ZUiManager>.instance.HidePopup(ZUiPopupKey.loadingPopup, null);
            }
        }

        private IEnumerator CoShowResult()
        {
            // Restores the back button hidden in CoRetriveStone.
            gameplayHudFrameController.backButton.gameObject.SetActive(true);

            bool stolenEffectFinished = false;
            ZEventEntry.EventDelegate stolenEffectFinishedDelegate = a => { stolenEffectFinished = true; };
            // Waits until the "stolen_effect_finished" event fires, then drops the handler.
            ZObjectExtEvent.SubscribeEvent(this, "stolen_effect_finished", stolenEffectFinishedDelegate);
            yield return new WaitWhile(() => !stolenEffectFinished);
            ZObjectExtEvent.TryUnsubscribeEvent(this, "stolen_effect_finished", stolenEffectFinishedDelegate);

            _ritualScreenIsReady = false;
            // The ritual-ready handler is attached before the result screen closes, so the event
            // is caught even if the ritual screen readies itself as the result screen goes away.
            // CoContinueRitual polls the flag and removes the handler.
            ZObjectExtEvent.SubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("result_screen"));
        }

        private void OnRitualScreenIsReady(ZEventContext eventContext)
        {
            _ritualScreenIsReady = true;
        }

        private IEnumerator CoContinueRitual()
        {
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("ritual_screen"));

            // All inventory and totem slots and all ritual buttons are locked, except the start
            // button.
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

            // The source is the first inventory slot holding an orb. List.Find returns 0 when no
            // id matches. For example, with inventory ids [3, 4, 5] where only slot 4 has orbValue
            // 2, slot 4 is picked.
            var fromSlotIndex = ZNewGlob<ZRitualManager>.instance.inventorySlotIds.Find(x => ZNewGlob<ZRitualManager>.instance.GetSlot(x).orbValue > 0);
            ZUiOrbSlotWidget fromSlotWidget = ritualScreenController.GetSlotWidget(fromSlotIndex);
            // The target is the orb slot of the first defence result, so at least one result must
            // exist.
            var toSlotIndex = ZNewGlob<ZDefenceManager>.instance.GetDefenceResults()[0].orbSlotId;
            ZUiOrbSlotWidget toSlotWidget = ritualScreenController.GetSlotWidget(toSlotIndex);

            // Slot widgets are resolved before this wait, but the dialog and swipe hint only start
            // once the screen has reported ready.
            yield return new WaitWhile(() => !_ritualScreenIsReady);
            ZObjectExtEvent.TryUnsubscribeEvent(this, "ritual_screen_is_ready", OnRitualScreenIsReady);
            yield return new WaitForSeconds(0.5f);

            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_23");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            fromSlotWidget.isInteractable = true;
            toSlotWidget.isInteractable = true;
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_10", null, false);

            ZUiSwipeTooltip.instance.Show(fromSlotWidget.GetComponent<RectTransform>().position, toSlotWidget.GetComponent<RectTransform>().position, 2f);

            bool orbWasSet = false;

            // Each pass waits for a new orb swap event. Only a swap whose toSlotIndex equals the
            // target widget's slotId ends the loop. With a target of 7, a swap into 5 loops again,
            // and a swap into 7 exits.
            while (!orbWasSet)
            {
                var jobWaitEvent = new ZJobWaitEvent<ZProfileEventOrbsSwapped>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitEvent);
                yield return ScheduleAndWaitJob(jobWaitEvent);
                _executingJobs.Remove(jobWaitEvent);

                if (toSlotWidget.slotId == jobWaitEvent.ans.message.toSlotIndex)
                {
                    orbWasSet = true;
                }
            }
            ZUiSwipeTooltip.instance.Hide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);

            // Once the orb is placed, every slot is locked again so only the start button remains
            // usable.
            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.inventorySlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
            }
            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.totemSlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
            }

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_11", null, false);
            ZNewGlob<ZUiTutorialArrow>.instance.Show(ritualScreenController.startButton.GetComponent<RectTransform>(), 30f);

            // Any ritual state change ends this wait. The arrow on the start button is the only
            // guidance given.
            var jobWaitContinueRitual = new ZJobWaitEvent<ZProfileEventRitualStateChanged>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitContinueRitual);
            yield return ScheduleAndWaitJob(jobWaitContinueRitual);
            _executingJobs.Remove(jobWaitContinueRitual);

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
        }

        private IEnumerator CoSpeedUpMerge()
        {
            var jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_24");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            // Only the complete button is unlocked here. Back and leagues are kept locked again
            // alongside it.
            ritualScreenController.completeButton.interactable = true;

            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_23", null, false);
            ZNewGlob<ZUiTutorialArrow>.instance.Show(ritualScreenController.completeButton.GetComponent<RectTransform>(), -120f);
            ritualScreenController.backButton.interactable = false;
            ritualScreenController.leaguesButton.interactable = false;

            var jobWaitEvent = new ZJobWaitEvent<ZProfileEventRitualCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitEvent);
            yield return ScheduleAndWaitJob(jobWaitEvent);
            _executingJobs.Remove(jobWaitEvent);
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);

            // The flag is cleared before the popup waits, and the merge handler is subscribed only
            // after the ritual popup has closed.
            _mergeFinished = false;
            // Waits first for the ritual popup to appear and then for it to close. Without the
            // first wait, the second would pass at once if the popup had not opened yet.
            yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsPopupShown("ritual_popup"));
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("ritual_popup"));

            ZObjectExtEvent.SubscribeEvent(this, "orb_merge_finished", OnMergeFinished);
            yield return new WaitWhile(() => !_mergeFinished);
            ZObjectExtEvent.TryUnsubscribeEvent(this, "orb_merge_finished", OnMergeFinished);
        }

        private IEnumerator CoPutOrbToSword()
        {
            // The orb now moves out of the first totem slot holding one, into the first empty
            // inventory slot (orbValue 0). As before, Find yields 0 when nothing matches.
            var fromSlotIndex = ZNewGlob<ZRitualManager>.instance.totemSlotIds.Find(x => ZNewGlob<ZRitualManager>.instance.GetSlot(x).orbValue > 0);
            ZUiOrbSlotWidget fromSlotWidget = ritualScreenController.GetSlotWidget(fromSlotIndex);
            var toSlotIndex = ZNewGlob<ZRitualManager>.instance.inventorySlotIds.Find(x => ZNewGlob<ZRitualManager>.instance.GetSlot(x).orbValue == 0);
            ZUiOrbSlotWidget toSlotWidget = ritualScreenController.GetSlotWidget(toSlotIndex);

            fromSlotWidget.isInteractable = true;
            toSlotWidget.isInteractable = true;
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_10", null, false);
            ZUiSwipeTooltip.instance.Show(fromSlotWidget.GetComponent<RectTransform>().position, toSlotWidget.GetComponent<RectTransform>().position, 2f);

            bool orbWasSet = false;

            // Same swap loop as in CoContinueRitual: only a swap into the chosen inventory slot
            // ends it.
            while (!orbWasSet)
            {
                var jobWaitEvent = new ZJobWaitEvent<ZProfileEventOrbsSwapped>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitEvent);
                yield return ScheduleAndWaitJob(jobWaitEvent);
                _executingJobs.Remove(jobWaitEvent);

                if (toSlotWidget.slotId == jobWaitEvent.ans.message.toSlotIndex)
                {
                    orbWasSet = true;
                }
            }
            ZUiSwipeTooltip.instance.Hide();
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup, null);

            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.inventorySlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
            }
            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.totemSlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = false;
            }

            // The back button is unlocked and marked with the arrow. The step then waits for the
            // ritual screen to close.
            ritualScreenController.backButton.interactable = true;
            ZNewGlob<ZUiTutorialArrow>.instance.Show(ritualScreenController.backButton.GetComponent<RectTransform>(), -30f);
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("ritual_screen"));
            ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            // After the screen closes, every button and slot that CoContinueRitual and this method
            // locked is unlocked again.
            ritualScreenController.backButton.interactable = true;
            ritualScreenController.leaguesButton.interactable = true;
            ritualScreenController.startButton.interactable = true;
            ritualScreenController.completeButton.interactable = true;

            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.inventorySlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = true;
            }
            foreach (int slotId in ZNewGlob<ZRitualManager>.instance.totemSlotIds)
            {
                ritualScreenController.GetSlotWidget(slotId).isInteractable = true;
            }
        }

        /// <summary>
        /// Handler for "orb_merge_finished", subscribed and removed by CoSpeedUpMerge.
        /// </summary>
        private void OnMergeFinished(ZEventContext eventContext)
        {
            _mergeFinished = true;
        }
    }
}
