/*
 * Runs tutorial step 7, which walks the player through unlocking a chest of type "tutorial1". It
 * first locks most lobby controls but leaves the chest machine and its slots usable. CoWaitChest
 * shows the lobby; if the tutorial chest is not yet in a slot or a put-to-slot event is pending,
 * it waits for the chest machine's receive-animation callback. CoOpenChest then guides the chest
 * action popup with tooltips and an arrow, waiting for the unlocking-started and
 * unlocking-completed events on the "appLogic" bus. Finally it waits for the reward popup to open
 * and close, then plays "tutorial_v2_dialog_11". DoForceFetch detaches the animation callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Menu.Screens;
using UnityEngine;
using JalriNor.Global;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Dungeon.Client.Ui;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Offer.Client.Ui;
using FenriNo.AppLogic.Pvp.Client.Ui;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Tutorial.Client.Ui;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Widgets.Lobby;
using JalriNor;


namespace FenriNo.AppLogic.Tutorial.Client.Steps.V2
{
    /// <summary>
    /// Marked with tutorial step index 7.
    /// </summary>
    [ZAttTutorialStep(index = 7)]
    public class ZJobTutorialStep7 : ZJobBaseTutorialStep
    {
        public ZUiLobbyScreenController lobbyScreenController
        {
            get { return GetScreenController<ZUiLobbyScreenController>("lobby_screen"); }
        }

        public ZUiLobbyHudFrameController lobbyHudFrameController
        {
            get { return GetFrameController<ZUiLobbyHudFrameController>(ZUiFrameKey.lobbyHudFrame); }
        }

        public ZUiMissionLobbyWidget missionLobbyWidget 
        {
            // Looked up from the lobby controller on each access.
            get { return lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>(); }
        }

        public ZUiRitualScreenController ritualScreenController
        {
            get { return GetScreenController<ZUiRitualScreenController>("ritual_screen"); }
        }

        public ZUiChestActionPopupController chestActionPopupController
        {
            get { return GetPopupController<ZUiChestActionPopupController>(ZUiPopupKey.chestActionPopup); }
        }

        protected override IEnumerator CoExecute()
        {
            // Runs before any yield, so the lobby is already restricted while CoWaitChest waits
            // for the chest.
            DisableWidgets();

            yield return CoWaitChest();

            yield return CoOpenChest();
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            // Removing a handler that was never added leaves the delegate unchanged, so this also
            // runs correctly when CoWaitChest did not subscribe.
            lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= OnChestGenerated;

            base.DoForceFetch(ans, ref restoringJob);
        }

        private void DisableWidgets()
        {
            foreach (var widget in lobbyScreenController.GetWidgets())
            {
                // Every lobby widget is first made visible but locked; the mission, offer and
                // defence widgets are then hidden again below.
                widget.isVisible = true;
                widget.isInteractable = false;
            }

            missionLobbyWidget.isVisible = false;
            lobbyScreenController.raidButton.interactable = false;
            lobbyScreenController.helpButton.interactable = false;
            lobbyScreenController.leagueKingsButton.interactable = false;
            lobbyScreenController.leaguesButton.interactable = false;

            // The chest machine is locked here but set interactable again at the end of this
            // method, so it ends up usable.
            lobbyScreenController.chestMashineLobbyWidget.isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOrbsGeneratorLobbyWidget>().isInteractable = false;
            lobbyScreenController.GetWidget<ZUiOfferLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiMissionLobbyWidget>().isVisible = false;
            lobbyScreenController.GetWidget<ZUiDefenceLobbyWidget>().isVisible = false;

            lobbyHudFrameController.gemsWidget.isInteractable = false;

            // The ritual back and leagues buttons are usable, while slots 0 and 1 are locked.
            ritualScreenController.backButton.interactable = true;
            ritualScreenController.leaguesButton.interactable = true;
            ritualScreenController.GetSlotWidget(0).isInteractable = false;
            ritualScreenController.GetSlotWidget(1).isInteractable = false;

            var chestMashineLobbyWidget = lobbyScreenController.chestMashineLobbyWidget;
            chestMashineLobbyWidget.isInteractable = true;

            // Every chest machine slot is made interactable so the player can tap the one holding
            // the tutorial chest.
            Array.ForEach(chestMashineLobbyWidget.GetSlotWidgets().ToArray(),
                slot =>
                {
                    slot.isInteractable = true;
                });
        }

        private IEnumerator CoWaitChest()
        {
            if (!ZGlob.uiManager.IsScreenShown("lobby_screen"))
            {
                ZGlob.uiManager.ShowScreen("lobby_screen");
                yield return null;
            }

            ZGlob.uiManager.TryHidePopup(ZUiPopupKey.loadingPopup);
            ZGlob.uiManager.TryHidePopup(ZUiPopupKey.splashPopup);

            // Если сундука такого нет в машине или есть изменения в слоте (получаем сундук) - ждем генерации сундука или получения сундука 
            var putToSlotEventList = ZChestManager.instance.eventHolder.Get<ZProfileEventChestPutToSlot>();
            // Example: if a slot holds a "tutorial1" chest in a state other than Undefined and no
            // put-to-slot events are queued, FindIndex returns that slot's index (0 or more), the
            // condition is false and no wait happens; null entries never match.
            if (ZChestManager.instance.profileData.slots.ToList().FindIndex(x => x != null && x.state != ZProfileDataChestSlot.State.Undefined && x.chestType == "tutorial1") < 0 ||
                putToSlotEventList.Count > 0)
            {
                // The handler is attached before the flag is cleared and detached right after the
                // wait, so OnChestGenerated affects only this wait.
                lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler += OnChestGenerated;
                _chestGenerated = false;

                // Ждем генерации и получения сундука 
                yield return new WaitWhile(() => !_chestGenerated);

                lobbyScreenController.chestMashineLobbyWidget.chestReciveAnimationFinishHandler -= OnChestGenerated;
            }
        }

        /// <summary>
        /// Callback for chestReciveAnimationFinishHandler; it only sets the flag that CoWaitChest
        /// waits on.
        /// </summary>
        private void OnChestGenerated()
        {
            _chestGenerated = true;
        }

        private IEnumerator CoOpenChest()
        {
            // Tooltip "tooltip_18" stays up until the unlocking-started event arrives.
            ZGlob.uiManager.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_18");

            var chestMashineLobbyWidget = lobbyScreenController.chestMashineLobbyWidget;
            chestMashineLobbyWidget.isInteractable = true;

            // Takes the first slot widget whose chestType is "tutorial1", or null when none
            // matches.
            var tutorialChestSlotWidget = chestMashineLobbyWidget.GetSlotWidgets().FirstOrDefault(x => x.chestType == "tutorial1");

            // If there is no such widget, the arrow and the wait for the chest action popup are
            // skipped, and the step goes straight to waiting for unlocking to start.
            if (tutorialChestSlotWidget != null)
            {
                tutorialChestSlotWidget.isInteractable = true;

                ZUiTutorialArrow.instance.Show(tutorialChestSlotWidget.GetComponent<RectTransform>(), -20.0f);

                // Ждем открытия поппапа для открытия сундука 
                yield return new WaitWhile(() => !ZGlob.uiManager.IsPopupShown(ZUiPopupKey.chestActionPopup));
                // Once the popup is open, the arrow moves from the chest slot to the start-unlock
                // button.
                ZUiTutorialArrow.instance.TryHide();
                ZUiTutorialArrow.instance.Show(chestActionPopupController.startUnlockButton.GetComponent<RectTransform>(), 40.0f);
                chestActionPopupController.startUnlockButton.interactable = true;
            }

            // The close button is locked so the popup stays open through both unlock phases; it is
            // re-enabled after the completed event.
            chestActionPopupController.closeButton.interactable = false;

            // Ждем нажатия кнопки старта открытия сундука
            var waitStartOpenChestEvent = new ZJobWaitEvent<ZProfileEventChestUnlockingStarted>(ZEventBus.GetBus("appLogic"));
            // Each wait job is listed in _executingJobs only while it is awaited.
            _executingJobs.Add(waitStartOpenChestEvent);
            yield return ScheduleAndWaitJob(waitStartOpenChestEvent);
            _executingJobs.Remove(waitStartOpenChestEvent);

            // Обновляем подсказки
            ZUiTutorialArrow.instance.TryHide();
            // The old tooltip is hidden before "tooltip_19" takes its place.
            ZGlob.uiManager.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);

            ZGlob.uiManager.ShowPopup(ZUiPopupKey.tutorialTooltipPopup, "tooltip_19");
            ZUiTutorialArrow.instance.Show(chestActionPopupController.completeUnlockButton.GetComponent<RectTransform>(), -40.0f);
            // The complete-unlock button becomes interactable only after unlocking has started.
            chestActionPopupController.completeUnlockButton.interactable = true;

            // Ждем нажатия кнопки завершения открытия сундука
            var waitCompleteOpenChestEvent = new ZJobWaitEvent<ZProfileEventChestUnlockingCompleted>(ZEventBus.GetBus("appLogic"));
            _executingJobs.Add(waitCompleteOpenChestEvent);
            yield return ScheduleAndWaitJob(waitCompleteOpenChestEvent);
            _executingJobs.Remove(waitCompleteOpenChestEvent);

            // Обновляем подсказки
            ZUiTutorialArrow.instance.TryHide();
            ZGlob.uiManager.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            // Closing the popup is allowed again once unlocking has completed.
            chestActionPopupController.closeButton.interactable = true;

            // Ждем открытия поппапа с наградой 
            yield return new WaitWhile(() => !ZGlob.uiManager.IsPopupShown(ZUiPopupKey.chestRewardPopup));
            // Ждем закрытия поппапа с наградой 
            yield return new WaitWhile(() => ZGlob.uiManager.IsPopupShown(ZUiPopupKey.chestRewardPopup));
            
            // Ждем немного для того что бы сначала закончилась анимация закрытия поппапа с наградой и только потом открылся диалог
            yield return new WaitForSeconds(0.5f);

            // This final dialog is the step's last action, and the step ends when the dialog
            // closes.
            var jobShowDialog = new global::FenriNo.Menu.Jobs.ZJobShowDialog("tutorial_v2_dialog_11");
            _executingJobs.Add(jobShowDialog);
            yield return ScheduleAndWaitJob(jobShowDialog);
            _executingJobs.Remove(jobShowDialog);
        }

        /// <summary>
        /// Set by OnChestGenerated and read by CoWaitChest, which clears it to false before its
        /// wait.
        /// </summary>
        private bool _chestGenerated = false;
    }
}
