/*
 * Runs a scripted tutorial step that takes the player from the lobby into the workshop, through
 * unsealing one defence map and placing it in a defence slot, and then back out of the defence
 * screen. CoExecute runs the phases in a fixed order. It locks lobby and defence controls, then
 * unlocks only the control each phase needs. It then waits on profile events from the "appLogic"
 * bus or on screen changes. An event subscription sets _unsealingComplete, which CoUnsealMap polls
 * so the defence screen is re-locked before the drag to a defence slot begins.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Widgets;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Chest.Client.Ui;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;




namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    [ZAttTutorialStep(index = 14)]
    public class ZJobTutorialStep14 : ZJobBaseTutorialStep
    {
        #region Public
        
        /// <summary>
        /// Each property read calls the lookup again; nothing is cached, so these always reflect
        /// whatever the lookup returns at that moment.
        /// </summary>
        public ZUiLobbyScreenController lobbyScreenController { get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); } }
        public ZUiLobbyHudFrameController lobbyHudFrameController { get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); } }
        public ZUiObjectsUpgradeLobbyWidget upgradeObjectsLobbyWidget { get { return lobbyScreenController.GetWidget<ZUiObjectsUpgradeLobbyWidget>(); } }
        
        public ZUiDefenceScreenController defenceScreenController { get { return GetScreenController<ZUiDefenceScreenController>("defence_screen"); } }
        #endregion

        /// <summary>
        /// The order matters: controls are locked before anything is shown, and they are unlocked
        /// only after the map has been placed, before the closing dialog.
        /// </summary>
        protected override IEnumerator CoExecute()
        {
            DisableWidgets();

           
            // The lobby is shown only when it is not already up; the one-frame yield gives the new
            // screen a frame before the loading and splash popups are hidden.
            if (!ZUiManager.instance.IsScreenShown("lobby_screen"))
            {
                ZUiManager.instance.ShowScreen("lobby_screen");
                yield return null;
            }

            ZUiManager.instance.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.splashPopup);

            yield return new WaitForSeconds(0.5F);

            // Returns once the lobby is no longer shown, so any screen change ends this phase.
            yield return CoShowWorkshop();

            yield return CoUnseal();

            // EnableDefenceWidgets also re-enables the defence back button here, before
            // CoBackToLobby sets it again.
            EnableWidgets();

            yield return CoBackToLobby();
        }

        /// <summary>
        /// The unsealing subscription is made only inside CoUnseal, so this removal may run when no
        /// subscription exists.
        /// </summary>
        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            base.DoForceFetch(ans, ref restoringJob);

            ZObjectExtEvent.TryUnsubscribeEvent(this, "defence_map_unsealing_completed", OnUnsealingCompete);
        }

        /// <summary>
        /// Lobby widgets stay visible but lose interaction, and the offer widget is hidden. Defence
        /// screen controls are locked as well, so they are already locked before the player opens
        /// that screen.
        /// </summary>
        private void DisableWidgets()
        {
            
            foreach (ZUiInteractableWidget widget in lobbyScreenController.GetWidgets())
            {
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyHudFrameController.gemsWidget.isInteractable = false;

            ZUiChestMachineLobbyWidget machineWidget = lobbyScreenController.chestMashineLobbyWidget;
            machineWidget.isInteractable = false;

            // The slot sequence is copied into an array so Array.ForEach can walk it.
            Array.ForEach(machineWidget.GetSlotWidgets().ToArray(), (slot) =>
            {
                slot.isInteractable = false;
            });

            DisableDefenceWidgets();
        }

        private void DisableDefenceWidgets()
        {

            defenceScreenController.backButton.interactable = false;
            defenceScreenController.testButton.interactable = false;
            defenceScreenController.unsealingWidget.isInteractable = false;
            defenceScreenController.bucketWidget.isInteractable = false;
            Array.ForEach(defenceScreenController.GetSealedSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = false;
            });
            Array.ForEach(defenceScreenController.GetUnsealedSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = false;
            });
            Array.ForEach(defenceScreenController.GetDefenceSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = false;
            });
        }

        private void EnableWidgets()
        {

            foreach (ZUiInteractableWidget widget in lobbyScreenController.GetWidgets())
            {
                widget.isInteractable = true;
            }

            lobbyScreenController.raidButton.interactable = true;
            lobbyScreenController.helpButton.interactable = true;
            lobbyScreenController.leagueKingsButton.interactable = true;
            lobbyScreenController.leaguesButton.interactable = true;
            lobbyHudFrameController.gemsWidget.isInteractable = true;

            EnableDefenceWidgets();
        }

        private void EnableDefenceWidgets()
        {
            defenceScreenController.backButton.interactable = true;
            defenceScreenController.testButton.interactable = true;
            defenceScreenController.unsealingWidget.isInteractable = true;
            defenceScreenController.bucketWidget.isInteractable = true;
            Array.ForEach(defenceScreenController.GetSealedSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = true;
            });
            Array.ForEach(defenceScreenController.GetUnsealedSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = true;
            });
            Array.ForEach(defenceScreenController.GetDefenceSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = true;
            });
        }

        /// <summary>
        /// Only the upgrade widget is unlocked, and the arrow points at it with an offset of -120.
        /// The wait ends as soon as the lobby stops being shown.
        /// </summary>
        private IEnumerator CoShowWorkshop()
        {
            upgradeObjectsLobbyWidget.isInteractable = true;
            ZUiTutorialArrow.instance.Show(upgradeObjectsLobbyWidget.GetComponent<RectTransform>(), -120);

            yield return new WaitWhile(() =>
            {
                return ZUiManager.instance.IsScreenShown("lobby_screen");
            });

            ZUiTutorialArrow.instance.TryHide();
        }

        /// <summary>
        /// The subscription is made before the dialog and the unsealing phases, so the completion
        /// handler is already in place when unsealing finishes.
        /// </summary>
        private IEnumerator CoUnseal()
        {
            ZObjectExtEvent.SubscribeEvent(this, "defence_map_unsealing_completed", OnUnsealingCompete);
            yield return new WaitForSeconds(1.0F);

            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_26");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);
            

            // The bound is 1, so the body runs once with cIt = 0: one map is unsealed and it goes
            // to the defence slot whose index is 0.
            for (int cIt = 0; cIt < 1; cIt++)
            {
                DisableDefenceWidgets();

                yield return CoUnsealMap(cIt);
                yield return CoSetMapToDefence(cIt);
            }

            // Removed here once the loop is done. DoForceFetch removes it too, for the case where
            // the step is cut short.
            ZObjectExtEvent.TryUnsubscribeEvent(this, "defence_map_unsealing_completed", OnUnsealingCompete);
        }

        private IEnumerator CoUnsealMap(int mapIndex)
        {
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_drag_to_unseal");
            // First throws if no sealed slot has mapsCount above zero, so the player must own at
            // least one sealed map at this point.
            ZUiDefenceMapSlotSealedWidget sealedSlotWidget = defenceScreenController.GetSealedSlotWidgets().First(x => x.mapsCount > 0);
            sealedSlotWidget.isInteractable = true;
            defenceScreenController.unsealingWidget.isInteractable = true;
            defenceScreenController.unsealingWidget.startButton.interactable = false;

            // The swipe hint starts from the first sealed slot matching HasRarity(0) and ends at
            // the unsealing widget's sealed map parent.
            ZUiDefenceMapSlotSealedWidget MapSlotWidget = defenceScreenController.GetSealedSlotWidgets().First(x => x.HasRarity(0));

            ZUiSwipeTooltip.instance.Show(MapSlotWidget.GetComponent<RectTransform>().position, defenceScreenController.unsealingWidget.sealedMapParent.GetComponent<RectTransform>().position, 2f);

            // Slot-updated events can arrive with no map set; the loop schedules a fresh wait job
            // each time until unsealingMap is non-null, meaning a map has been dragged in.
            while (true)
            {
                ZJobWaitEvent<ZProfileEventDefenceMapUnsealingSlotUpdated> jobWaitSetToUnseal = 
                    new ZJobWaitEvent<ZProfileEventDefenceMapUnsealingSlotUpdated>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitSetToUnseal);
                yield return ScheduleAndWaitJob(jobWaitSetToUnseal);
                if (jobWaitSetToUnseal.ans.message.unsealingData.unsealingMap != null)
                {
                    break;
                }
            }

            sealedSlotWidget.isInteractable = false;
            ZUiSwipeTooltip.instance.Hide();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_start_unesaling");
            // The start button is enabled only once a map sits in the unsealing slot.
            defenceScreenController.unsealingWidget.startButton.interactable = true;
            ZUiTutorialArrow.instance.Show(defenceScreenController.unsealingWidget.startButton.GetComponent<RectTransform>(), -30);

            ZJobWaitEvent<ZProfileEventDefenceUnsealingStarted> jobWaitUnsealingStarted = 
                new ZJobWaitEvent<ZProfileEventDefenceUnsealingStarted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobWaitUnsealingStarted);
            yield return ScheduleAndWaitJob(jobWaitUnsealingStarted);

            ZUiTutorialArrow.instance.TryHide();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_finish_unsealing");
            // Only the complete button stays usable; the ads button is switched off so the
            // tutorial path goes through the complete button.
            defenceScreenController.unsealingWidget.isInteractable = false;
            defenceScreenController.unsealingWidget.completeButton.interactable = true;
            defenceScreenController.unsealingWidget.adsButton.interactable = false;
            ZUiTutorialArrow.instance.Show(defenceScreenController.unsealingWidget.completeButton.GetComponent<RectTransform>(), -30);

            // The flag is cleared before waiting, so a true value left from an earlier run cannot
            // skip the wait at the end.
            _unsealingComplete = false;
            ZJobWaitEvent<ZProfileEventDefenceUnsealingCompleted> jobUnsealingCompleted = 
                new ZJobWaitEvent<ZProfileEventDefenceUnsealingCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(jobUnsealingCompleted);
            yield return ScheduleAndWaitJob(jobUnsealingCompleted);

            ZUiTutorialArrow.instance.TryHide();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

            // The bus event alone does not end this phase; it waits until OnUnsealingCompete has
            // run and re-locked the defence screen.
            yield return new WaitWhile(() => !_unsealingComplete);
        }

        /// <summary>
        /// Handles "defence_map_unsealing_completed". It locks every defence control except the
        /// unsealing widget, which must stay interactive so the unsealed map can be dragged out in
        /// CoSetMapToDefence. It then sets the flag that CoUnsealMap polls.
        /// </summary>
        private void OnUnsealingCompete(ZEventContext eventContext)
        {

            defenceScreenController.backButton.interactable = false;
            defenceScreenController.testButton.interactable = false;
            defenceScreenController.unsealingWidget.isInteractable = true;
            defenceScreenController.bucketWidget.isInteractable = false;
            Array.ForEach(defenceScreenController.GetSealedSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = false;
            });
            Array.ForEach(defenceScreenController.GetUnsealedSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = false;
            });
            Array.ForEach(defenceScreenController.GetDefenceSlotWidgets().ToArray(), x =>
            {
                x.isInteractable = false;
            });

            _unsealingComplete = true;
        }



        /// <summary>
        /// Targets the defence slot whose index equals mapIndex; First throws if no such slot
        /// exists.
        /// </summary>
        private IEnumerator CoSetMapToDefence(int mapIndex)
        {
            
            ZUiManager.instance.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_drag_to_defence");
            ZUiDefenceMapSlotDefenceWidget defenceSlotWidget = defenceScreenController.GetDefenceSlotWidgets().First(x => x.index == mapIndex);

            ZUiSwipeTooltip.instance.Show(defenceScreenController.unsealingWidget.sealedMapParent.GetComponent<RectTransform>().position, defenceSlotWidget.GetComponent<RectTransform>().position, 2f);


            defenceSlotWidget.isInteractable = true;
            defenceScreenController.unsealingWidget.isInteractable = true;

            // Unsealed-set events for other slots are ignored. For example, if slotIndex is 1
            // while the target is 0, the loop schedules another wait.
            while (true)
            {
                ZJobWaitEvent<ZProfileEventDefenceMapUnsealedSet> jobWaitUnsealingComplete = 
                    new ZJobWaitEvent<ZProfileEventDefenceMapUnsealedSet>(ZEventBus.GetBus("appLogic"));
                _executingJobs.Add(jobWaitUnsealingComplete);
                yield return ScheduleAndWaitJob(jobWaitUnsealingComplete);
                if (jobWaitUnsealingComplete.ans.message.slotIndex == defenceSlotWidget.index)
                {
                    break;
                }

            }

            ZUiManager.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ZUiSwipeTooltip.instance.Hide();

            defenceSlotWidget.isInteractable = false;
        }

        /// <summary>
        /// The back button is enabled again after the dialog, and the step finishes once the
        /// defence screen is no longer shown.
        /// </summary>
        private IEnumerator CoBackToLobby()
        {
            ZJobShowDialog jobShowTutorialDialog = new ZJobShowDialog("tutorial_v2_dialog_27");
            _executingJobs.Add(jobShowTutorialDialog);
            yield return ScheduleAndWaitJob(jobShowTutorialDialog);
            _executingJobs.Remove(jobShowTutorialDialog);

            defenceScreenController.backButton.interactable = true;

            yield return new WaitWhile(() => ZUiManager.instance.IsScreenShown("defence_screen"));
        }

        

        /// <summary>
        /// Set to true only by OnUnsealingCompete and reset to false in CoUnsealMap before each
        /// completion wait.
        /// </summary>
        private bool _unsealingComplete = false;
    }
}
